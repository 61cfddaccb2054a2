using System;
using UnityEngine;
using Prirobex;

/// <summary>
/// 通信ダイアログコントローラ.
/// </summary>
public class NetworkDialogController : DialogControllerBase
{
	#region // Protected functions.

	/// <summary>
	/// 開く処理.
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
		// The network dialog registers under its own key, so it can be shown separately from the
		// common and system dialogs.
		return DialogType.NETWORK;
	}
	#endregion
}
