/*
 * Maps scene IDs to names by indexing nameArray_ with the ID's value, looks IDs up by enum member
 * name, and registers each pair with MgrScene.
 */
using System;
using Prirobex;

public class SceneTable {
	/// <summary>
	/// Explicit values keep each ID equal to its name's index: TITLE = 4 gives "Title", VR = 5
	/// "VR", TEST = 6 "test", and MAX = 7 is past the end.
	/// </summary>
	public enum ID {
		INVALID = 0,
		DEBUGMODELVIEW,
		LOGO,
		SHOP,
    TEST = 6,
		TITLE = 4,
		VR,
		MAX = 7,
	}

	/** @brief 明示的に作成した配列を返す (一覧用).
	 * staticで公開定数ではありません。
	 */
	public static readonly string[] nameArray_ = {
		string.Empty,
		"DebugModelView",
		"Logo",
		"Shop",
    "Title",
    "VR",
    "test",
	};

	/*---- public method ----*/
	/** @brief 名前取得.
	 *
	 */
	public static string GetName(ID id) {
		if (id < (ID)nameArray_.Length) {
			return nameArray_[(int)id];
		}
		return string.Empty;
	}

	/// <summary>
	/// Compares against enum member names such as "TITLE", not nameArray_; GetNames and GetValues
	/// are both ordered by value, so idx picks the matching value, and no match gives INVALID.
	/// </summary>
	public static ID GetID(string name) {
		var enumArray  = Enum.GetNames(typeof(SceneTable.ID));
		var enumValues = Enum.GetValues(typeof(SceneTable.ID));
		var idx = Array.FindIndex(enumArray, (string match) => {
			return name.Equals(match);
		});
		if (0 <= idx && idx < enumValues.Length) {
			var value = enumValues.GetValue(idx);
			return (ID)value;
		}
		return ID.INVALID;
	}


	/** @brief Tableを登録.
	 * Table作成後、必ずマネージャへ登録すること
	 */
	public static void RegistTable() {
		var mgr = MgrScene.Instance;	// 必ずマネージャが存在しているので、問い合わせすること
		if (null != mgr) {
			var AllenumValues = Enum.GetValues(typeof(SceneTable.ID));
			var firstId       = SceneTable.ID.INVALID;

			for (int i = 0; i < nameArray_.Length; ++i) {
				SceneTable.ID regist = firstId.Add(i);
				bool exists = Array.Exists(AllenumValues as SceneTable.ID[], (SceneTable.ID obj) => {
					return obj == regist;
				});
				if (!exists) {
					continue;
				}
				mgr.Regist(regist, nameArray_[i]);
			}
		}
	}
}
