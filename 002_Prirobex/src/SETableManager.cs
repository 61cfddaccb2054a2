using UnityEngine;
using Prirobex;

/// <summary>
/// 簡易テーブルマネージャ対応するために作ったファイルです
/// SETableManagerを使うとSETableも読み込みされます
/// 作業優先するために一つのファイルに全部投げ込んでいるのでcpp利用とかあれば注意
/// </summary>
public class SETableManager : SETable
{
    /// <summary>
    /// デバッグ用  現在再生しているSE
    /// </summary>
    public static SETable.ID debugCurrentID_ = SETable.ID.INVALID;
}
