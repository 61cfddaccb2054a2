/*
 * Defines the base for a saveable unit of data: subclasses load from JSON through Setup and supply
 * rows that GetJson serializes.
 */
using System.Collections.Generic;

namespace Prirobex
{
	//--------------------------------
	// Block applicate abstract class
	//--------------------------------
	public abstract class Block
	{
		//! ブロック用のキー
		protected const string KEY_CLASS_TYPE = "classType_";
		
		//! Setup データのセットアップ
		public abstract void Setup(string json, int index);
		protected abstract List<Dictionary<string, object>> GetData ();

		//! GetJsonText ブロックのデータをjsonで返す
		public string GetJson()
		{
			return Serializer.ConvertDataToJson(GetData());
		}

		/// <summary>
		/// MgrPlayerPrefs uses this as the pending-write mark it sets on save and clears in Flush.
		/// </summary>
		public abstract bool IsSave();
		public abstract void ReserveSave(bool enable);

	}
}
