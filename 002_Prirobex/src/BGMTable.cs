/*
 * Maps each BGMTable.ID to an audio resource path under "Audio/BGM/" by pairing each enum value
 * with the nameArray_ entry at the same index. It also converts enum member names back to IDs.
 * RegistTable hands the pairs to MgrBGM, so nameArray_ must hold at least MAX entries and keep the
 * same order as ID.
 */
using UnityEngine;
using System;
using Prirobex;

/// <summary>
/// BGMのリソースパスをMgrBGMに登録
/// 
/// ROOT_PATH
/// nameArray_ の場所を変更していい
/// BGMTable.ID と nameArray_ (string[])の要素数は合わせる
/// 同じ要素同士(ID,名前)が、一つのBGM
/// 要素を飛ばすとそれがnull(要素は存在するけど参照なし)となる
/// 仮に飛ばしたいとき、使わないBGM名を飛ばす、名前を消すとかする
/// 名前は適当、使わない名前は飛ばしても可(たまたま名前を重複しないように)
/// </summary>
public class BGMTable
{
    /// <summary>
    /// 種別。表示の順番はこっちにあわせましょう
    /// </summary>
    public enum ID
    {
        INVALID = 0,
        BGM_001,
        BGM_002,
        BGM_003,
        BGM_004,
        BGM_005,
        BGM_006,
        BGM_007,
        BGM_008,
        BGM_009,
        BGM_010,
        MAX,
    }
    /// <summary>
    /// サウンドの名前。表示の順番はこっちにあわせましょう
    /// </summary>
    public static readonly string[] nameArray_ = new string[]
    {
        string.Empty,
        "bgm_001",
        "bgm_002",
        "bgm_003",
        "bgm_004",
        "bgm_005",
        "bgm_006",
        "bgm_007",
        "bgm_008",
        "bgm_009",
        "bgm_010",
    };

    /// <summary>
    /// リソースのパス
    /// </summary>
    public const string ROOT_PATH = "Audio/BGM/";

    public static string GetName(ID id)
    {
        // IDs at or beyond the array length, such as MAX, yield an empty name instead of indexing
        // past the end of the array.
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
        // Matches enum member names exactly, so "BGM_003" gives ID.BGM_003, while the file name
        // "bgm_003" finds nothing and gives INVALID.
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
        // INVALID maps to the empty first entry, so it returns an empty string rather than the
        // bare root; BGM_002 gives "Audio/BGM/bgm_002".
        if (!string.IsNullOrEmpty(path))
        {
            return ROOT_PATH + path;
        }
        return path;
    }

    /// <summary>
    /// Prirobex.MgrBGM にBGMTableに登録されたBGMの情報を登録する
    /// </summary>
    public static void RegistTable()
    {
        var mgr = MgrBGM.Instance;
        if (mgr != null)
        {
            var valueArray = Enum.GetValues(typeof(ID));
            var zero = ID.INVALID;
            // Starts at INVALID, so INVALID is registered too, with the path "Audio/BGM/" plus an
            // empty name; MAX itself is never registered.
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
