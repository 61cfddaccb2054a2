using UnityEngine;
using Prirobex;

/// <summary>
/// 簡易テーブルマネージャ対応するために作ったファイルです
/// BGMTableManagerを使うとBGMTableも読み込みされます
/// 作業優先するために一つのファイルに全部投げ込んでいるのでcpp利用とかあれば注意
/// </summary>
public class BGMTableManager : BGMTable
{
	/// <summary>
	/// Public and static, so it is shared by every user of BGMTableManager.
	/// </summary>
	public static System.WeakReference weakRef_;

    /// <summary>
    /// デバッグ用  現在再生しているBGM
    /// </summary>
    public static BGMTable.ID debugCurrentID_ = BGMTable.ID.INVALID;
}
