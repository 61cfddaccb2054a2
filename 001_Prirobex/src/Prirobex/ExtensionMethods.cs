using System.Collections.Generic;
using UnityEngine;

using System;             // for Enum

namespace Prirobex {
	/// <summary>
	/// 拡張メソッド郡
	/// 基本的な型に対して拡張メソッドを付けています。
	/// </summary>
	public static class ExtensionMethods {
		/// <summary>
		/// System.Enumの拡張メソッド
		/// System.Enumそのものだと列挙子の具体的な型がわからないので
		/// 拡張メソッドを定義しています。
		/// </summary>
		/// <param name="enumType">Enum型の基底クラス、Convert,GetType使用可.</param>
		/// <param name="add">インクリメント数、＋／－両方対応.</param>
		public static T Add<T>(this T enumType, int add = 1) 
			where T : struct, IConvertible
		{
			// The enum is taken as an int, so enums whose values do not fit in an int cannot be
			// used.
			object val = Convert.ChangeType(enumType, typeof(object));
			val = Convert.ChangeType(Convert.ToInt32(val) + add, typeof(object));

			// The cast back unboxes an int as T; this works only if T is an int.
			return (T)val;
		}

		/// <summary>
		/// System.Enumに対する加算
		/// </summary>
		/// <param name="enumType">Enum type.</param>
		/// <param name="add">Add.</param>
		public static object Add(this System.Enum enumType, int add) {
			// Gives a boxed int, not the enum type.
			var enumVal = (int)Convert.ChangeType(enumType, typeof(int));
			return Convert.ChangeType(enumVal + add, typeof(object));
		}

		/// <summary>
		/// アクティブ化
		/// List型を拡張するメソッド達
		/// </summary>
		/// <param name="self">インスタンス.</param>
		/// <param name="active">プロパティ・アクティブ.</param>
		/// <typeparam name="T">プロパティジェネリック.</typeparam>
		public static void SetActives<T>(this List<T> self, bool active)
			where T : Component {

			for(int i = 0; i < self.Count; ++i) {
				if(self[i] == null) { continue;}
				self[i].gameObject.SetActive(active);
			}
		}

		/// <summary>
		/// アクティブ化
		/// 配列を拡張するメソッド達
		/// </summary>
		/// <param name="self">インスタンス.</param>
		/// <param name="active">プロパティ・アクティブ.</param>
		/// <typeparam name="T">プロパティジェネリック.</typeparam>
		public static void SetActives<T>(this T[] self, bool active)
			where T : Component {

			for(int i = 0; i < self.Length; ++i) {
				if(self[i] == null) { continue; }
				self[i].gameObject.SetActive(active);
			}
		}

		public static void SetEnableds<T>(this List<T> self, bool enabled)
			where T : Behaviour {

			for(int i = 0; i < self.Count; ++i) {
				if(self[i] == null) { continue; }
				self[i].enabled = enabled;
			}
		}

		public static void SetEnableds<T>(this T[] self, bool enabled)
			where T : Behaviour {

			for(int i = 0; i < self.Length; ++i) {
				if(self[i] == null) { continue; }
				self[i].enabled = enabled;
			}
		}

		/// <summary>
		/// 指定されたリソースを事前読み込みする
		/// srcが無い場合はEnum型のIDから取得したパスを読み込む
		/// </summary>
		/// <returns><c>true</c>, if preload was started, <c>false</c> otherwise.</returns>
		/// <param name="mgr">Mgr.</param>
		/// <param name="element">Element.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static bool Preload<T>(
			this MgrBase<T> mgr,
			CommandElement element) where T : MonoBehaviour {

			string src = string.Empty;
			// A given src wins over the enum id.
			if(element.GetSrc(ref src) == false) {
				src = string.Empty;
			}

			int id = 0;
			if(element.GetID(ref id, mgr.EnumNameToInt) == false) {
				id = 0;
			}

			if(string.IsNullOrEmpty(src) == false) {
				MgrResource.Instance.Preload(src);
				return true;
			}
			//Enum型有る前提で動いてるよ、Enumが無い場合は使えない
			if(0 < id) {
				src = mgr.GetValue(id);

				MgrResource.Instance.Preload(src);
				return true;
			}

			return false;
		}
	}
}
