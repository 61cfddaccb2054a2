using System;
using UnityEngine;
using Prirobex;

/// <summary>
/// システムダイアログコントローラ.
/// </summary>
public class SystemDialogController : DialogControllerBase
{
	#region // Implements from DialogControllerBase

	/// <summary>
	/// 開く瞬間の処理.
	/// </summary>
	/// <param name="param">パラメータ.</param>
	protected override void Activate(object param)
	{
	}

	/// <summary>
	/// キーを取得する.
	/// </summary>
	/// <returns>キー.</returns>
	protected override Enum GetKey()
	{
		// The system dialog registers under its own key, separate from the common and network
		// dialogs.
		return DialogType.SYSTEM;
	}
	#endregion
}
