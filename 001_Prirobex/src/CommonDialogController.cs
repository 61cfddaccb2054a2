using System;
using UnityEngine;
using Prirobex;

/// <summary>
/// 汎用ダイアログコントローラ.
/// </summary>
public class CommonDialogController : DialogControllerBase
{
	#region // Private functions.

	/// <summary>
	/// サイズ調整.
	/// </summary>
	private void UpdateSize()
	{
		// The dialog panel and its collider follow the root object's size every frame, so a root
		// that resizes with the screen keeps the input blocker matching it.
		RectTransform rootTransform = this.rootController_.RootObject.GetComponent<RectTransform>();
		if(rootTransform == null) return;

		// リサイズ.
		RectTransform rectTransform = base.GetComponent<RectTransform>();
		if(rectTransform != null)
		{
			// A missing RectTransform skips only the panel resize; the collider is still resized
			// below.
			rectTransform.sizeDelta = rootTransform.sizeDelta;
		}

		// リサイズ.
		this.boxCollider2d_.size = rootTransform.sizeDelta;
	}

	#endregion

	#region // Protected functions.

	/// <summary>
	/// 開く瞬間の処理.
	/// </summary>
	/// <param name="param">パラメータ.</param>
	protected override void Activate(object param)
	{
	}

	/// <summary>
	/// 閉じる瞬間の処理.
	/// </summary>
	protected override void Deactivate()
	{
	}

	/// <summary>
	/// フレーム単位の更新.
	/// </summary>
	protected override void OnUpdate()
	{
		// サイズ調整.
		this.UpdateSize();
	}

	/// <summary>
	/// キーを取得する.
	/// </summary>
	/// <returns>キー.</returns>
	protected override Enum GetKey()
	{
		// This key registers the dialog with MgrDialog, so each key should belong to only one live
		// dialog.
		return DialogType.COMMON;
	}
	#endregion
}
