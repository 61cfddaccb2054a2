/*
 * Maps each SETable.ID to a sound effect resource path under "Audio/SE/" by pairing each enum
 * value with the nameArray_ entry at the same index. It also converts enum member names back to
 * IDs. RegistTable passes the pairs to MgrSE, so nameArray_ must hold at least MAX entries in the
 * same order as ID.
 */
using UnityEngine;
using System;
using Prirobex;

/// <summary>
/// SE
/// 
/// ROOT_PATH
/// nameArray_ の場所を変更していい
/// SETable.ID と nameArray_ (string[])の要素数は合わせる
/// 同じ要素同士(ID,名前)が、一つのSEのデータ
/// 要素を飛ばすとそれがnull(要素は存在するけど参照なし)となる
/// 仮に飛ばしたいとき、使わないSE名を飛ばす、名前を消すとかする
/// 名前は適当、使わない名前は飛ばしても可(たまたま名前を重複しないように)
/// </summary>
public class SETable
{
    /// <summary>
    /// 種別。表示の順番はこっちにあわせましょう
    /// </summary>
    public enum ID
    {
        INVALID = 0,
        SE_BELL,
        SE_CANCEL,
        SE_SELECT,
        SE_ENTER,
        SE_START,
        SE_CLICK,
        SE_CHOICE,
        SE_MENU,
        MAX,
    }
    /// <summary>
    /// サウンドの名前。表示の順番はこっちにあわせましょう
    /// </summary>
    public static readonly string[] nameArray_ = new string[]
    {
        string.Empty,
        "se_bell",
        "se_cancel",
        "se_select",
        "se_enter",
        "se_start",
        "se_click",
        "se_choice",
        "se_menu",
    };

    /// <summary>
    /// リソースのパス
    /// </summary>
    public const string ROOT_PATH = "Audio/SE/";

    public static string GetName(ID id)
    {
        // IDs at or beyond the array length, such as MAX, return an empty name instead of reading
        // past the end.
        if (id < (ID)nameArray_.Length)
        {
            return nameArray_[(int)id];
        }
        else
        {
            return string.Empty;
        }
    }

    public static ID GetID(string name)
    {
        var nameArray = Enum.GetNames(typeof(ID));
        var idArray = Enum.GetValues(typeof(ID));
        // Compares against enum member names, so "SE_BELL" gives ID.SE_BELL, while the file name
        // "se_bell" gives INVALID.
        var index = Array.FindIndex(nameArray, match => name.Equals(match));

        if ((0 <= index) && (index < idArray.Length))
        {
            var id = idArray.GetValue(index);
            return (ID)id;
        }
        else
        {
            return ID.INVALID;
        }
    }

    public static string GetPath(ID id)
    {
        string path = GetName(id);
        // INVALID yields an empty string rather than the bare root; SE_CLICK yields
        // "Audio/SE/se_click".
        if (!string.IsNullOrEmpty(path))
        {
            return ROOT_PATH + path;
        }
        return path;
    }

    /// <summary>
    /// Prirobex.MgrSE にSETableに登録されたSEの情報を登録する
    /// </summary>
    public static void RegistTable()
    {
        // When MgrSE has no instance yet, nothing is registered.
        var mgr = MgrSE.Instance;
        if (mgr != null)
        {
            var valueArray = Enum.GetValues(typeof(ID));
            var zero = ID.INVALID;
            // The loop begins at INVALID, so INVALID is registered with "Audio/SE/" alone; MAX is
            // excluded.
            for (var i = 0; i < (int)ID.MAX; ++i)
            {
                var regist = zero + i;
                var regist_back = regist;    //他スレで参照されてしまうため退避

                //登録済みかどうか
                bool is_regist = Array.Exists(valueArray as ID[], obj => obj == regist);
                if (is_regist == false)
                {
                    continue;
                }

                mgr.Regist(regist_back, ROOT_PATH + nameArray_[i]);
            }
        }
    }
}
