/*
 * Maps script IDs to resource paths under ROOT_PATH. The ID enum and nameArray_ run in the same
 * order, so an ID's integer value indexes its file name, and INVALID at 0 maps to the empty entry.
 * GetID finds an ID by its enum member name, GetPath adds the root folder, and RegistTable
 * registers each defined ID below MAX with MgrTextScript.
 */
using System; using Prirobex;

//
//	テキストスクリプトテーブル
//
public class TextScriptTable
{
	// データファイル名
	public static readonly string[] nameArray_ =
	{
		string.Empty,
		"rea/ja/rea_config",
		"rea/ja/rea_day_1",
		"rea/ja/rea_day_2",
		"rea/ja/rea_day_3",
		"rea/ja/rea_day_4",
		"rea/ja/rea_day_5",
		"rea/ja/rea_day_6",
		"rea/ja/rea_day_7",

		"rea/en/rea_config_en",
		"rea/en/rea_day_1_en",
		"rea/en/rea_day_2_en",
		"rea/en/rea_day_3_en",
		"rea/en/rea_day_4_en",
		"rea/en/rea_day_5_en",
		"rea/en/rea_day_6_en",
		"rea/en/rea_day_7_en",
	};

	// ルートパス
	public const string ROOT_PATH = "TextScript/Script/";

	// スクリプトID
	public enum ID
	{
		/// <summary>
		/// Order must match nameArray_ entry for entry, since the integer value is used as the
		/// array index.
		/// </summary>
		INVALID = 0,

		REA_CONFIG,		// 7dayScriptConfig
		REA_DAY_1,		// 1Day
		REA_DAY_2,		// 2Day
		REA_DAY_3,		// 3Day
		REA_DAY_4,		// 4Day
		REA_DAY_5,		// 5Day
		REA_DAY_6,		// 6Day
		REA_DAY_7,		// 7Day

		REA_CONFIG_EN,		// 7dayScriptConfig
		REA_DAY_1_EN,		// 1Day
		REA_DAY_2_EN,		// 2Day
		REA_DAY_3_EN,		// 3Day
		REA_DAY_4_EN,		// 4Day
		REA_DAY_5_EN,		// 5Day
		REA_DAY_6_EN,		// 6Day
		REA_DAY_7_EN,		// 7Day


		MAX,
	};

	//====================
	// 名前取得
	//====================
	public static string GetName(ID id)
	{		
		// With 17 names, MAX (17) falls outside the array and gets an empty string; REA_DAY_2 (3)
		// gives "rea/ja/rea_day_2".
		if((int)id < nameArray_.Length)
		{
			return nameArray_[(int)id];
		}
		
		return string.Empty;
	}
	
	//====================
	// ID取得
	//====================
	public static ID GetID(string name)
	{
		// ID配列
		var nameArray = Enum.GetNames(typeof(ID));
		var valArray = Enum.GetValues(typeof(ID));
		
		// Matching is exact and case-sensitive against member names such as "REA_DAY_1". GetNames
		// and GetValues list members in the same order, so idx picks the matching value, and no
		// match (-1) yields INVALID.
		int idx = Array.FindIndex(nameArray, match => { return name.Equals(match); } );
		
		if(0 <= idx && idx < valArray.Length)
		{
			var val = valArray.GetValue(idx);
			return (ID)val;
		}
		
		return ID.INVALID;
	}

	//====================
	// パス取得
	//====================
	public static string GetPath(ID id)
	{
		string name = GetName(id);
		
		if(!string.IsNullOrEmpty(name))
		{
			return ROOT_PATH + name;
		}
		
		// For INVALID or an out-of-range ID, the empty name is returned without the root prefix.
		return name;
	}
	
	//====================
	// テーブル登録
	//====================
	public static void RegistTable()
	{
		MgrTextScript mgr = MgrTextScript.Instance;

		if(mgr != null)
		{
			// ID配列
			var idArray = Enum.GetValues(typeof(ID));

			// INVALID＝０からスタート
			ID id = ID.INVALID;
			
			for(int i = 0; i < (int)ID.MAX; i++)
			{
				var check = id.Add(i);
				
				// Indexes that have no defined enum value are skipped.
				bool exist = Array.Exists(idArray as ID[], (ID obj) => { return obj == check; } );
				
				if(!exist)
				{
					continue;
				}
				
				// The path is looked up by i, so this also depends on nameArray_ following the
				// enum order.
				var resPath = ROOT_PATH + nameArray_[i];
				
				mgr.Regist(check, resPath);
			}
		}
	}
}
