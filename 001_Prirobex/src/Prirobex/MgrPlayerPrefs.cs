/*
 * Persists a list of Block objects through Unity PlayerPrefs, one key per block position, each
 * value being the block's JSON encoded as UTF-8 Base64. InitializeOnce must supply the slot size,
 * auto flag and block list before any save, load or flag call. Saving only writes into PlayerPrefs
 * and marks the block with ReserveSave(true); Flush, FinalizeOnce or ForceFlush then commit with
 * PlayerPrefs.Save, and Flush clears the marks. Blocks implementing IBlockNetwork skip PlayerPrefs
 * and are handed to their own SendSave or SendLoad together with the matching Receive callback.
 * Generic overloads pick the index-th block of type T but key it by that block's position in the
 * full list.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Prirobex
{
	public class MgrPlayerPrefs : MgrBase<MgrPlayerPrefs>
	{
		//! AssetBundle FileName save key
		const string keyAssetBundleFileNames = "AssetBundleFileNames";
		//! save slot key
		const string keySaveSlotSize = "SaveSlotSize";
		//! デリミタ
		const string ASSETBUNDLE_SEPARATOR = "|";
		//! セーブスロットのキー
		const string DEFAULT_SAVE_SLOT_NAME = "saveslot{0:D2}";
		/// <summary>
		/// Non-generic auto save and load use the block at list position 0, so their key is
		/// saveslot00.
		/// </summary>
		public const int AUTO_SAVE_SLOT_NUMBER = 0;	//! autosave slot
		//! 自動充填スロットの最大個数
		const int DEFAULT_SLOT_SIZE = 1;
		//! スロットサイズ
		int slotSize_ = DEFAULT_SLOT_SIZE;
		//! ブロックリスト
		List<Block> blockList_;
		//! 現在のインデックス
		int currentIndex_ = 0;
		//! オートのフラグ
		bool auto_ = false;	// default off

		/// <summary>
		/// Created on first access by CreateManagerInstance and cached in instance_ for later
		/// calls.
		/// </summary>
		public static MgrPlayerPrefs Instance
		{
			get
			{
				if (instance_ == null) {
					instance_ = CreateManagerInstance ();
				}
				return instance_;
			}
		}

		//! Flushメソッドをすぐ呼ぶ
		public bool ForceFlush{
			// Write-only: assigning true commits PlayerPrefs at once but, unlike Flush, leaves the
			// blocks' pending marks set; assigning false does nothing.
			set{
				if (value) {
					PlayerPrefs.Save ();
				}
			}
		}

		//! SaveString
		protected void SetString(string key, string json)
		{
			// Stores the UTF-8 bytes as Base64, so "{}" is saved as "e30="; GetString reverses
			// both steps.
			string encodedJson = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            PlayerPrefs.SetString(key, encodedJson);
		}
		//! GetString
		protected string GetString(string key, string defaultValue = null)
		{
			// A missing key returns defaultValue; a stored value that is not valid Base64 makes
			// Convert.FromBase64String throw FormatException.
			if (PlayerPrefs.HasKey (key)) {
				string encodedJson = PlayerPrefs.GetString (key);
				byte[] decode = Convert.FromBase64String (encodedJson);
				return Encoding.UTF8.GetString (decode);
			}
			return defaultValue;
		}

		//! Save
		protected void SaveImpl(int index)
		{
			// With no list, or an index at or past Count, nothing is saved.
			if (blockList_ != null && index < blockList_.Count) {
				// Networkサポート用
				IBlockNetwork network = blockList_[index]as IBlockNetwork;
				if(network != null)
				{
					// A network block handles its own save; nothing is written to PlayerPrefs and
					// the slot count is not recorded.
					network.SendSave(blockList_[index], network.ReceiveSave);
					return;
				}

				// 保存キー
				string key = GetBlockKey (index);
				// ブロックをセーブ
				string json = blockList_ [index].GetJson ();
				Debug.SysLog ("key:" + key + ", json:" + json+", length:"+json.Length);
				SetString (key,json);
				// 保存を予約しておく
				blockList_ [index].ReserveSave (true);
				// SaveSlotLengthをセーブしておく
				if (0 < slotSize_) {
					// The count is stored only when positive, because LoadAll treats a missing
					// value (-1) as no save data at all.
					PlayerPrefs.SetInt (keySaveSlotSize, slotSize_);
				}
			}
		}
		//! Save
		protected void SaveImpl<T>(int index) where T:Block
		{
			// 総数文だけT型を保持している数を持っておく
			List<Block> blocks = blockList_.FindAll (obj => (obj as T) != null);
			// FindAll keeps list order, so index counts only T blocks: for [A, T1, T2], index 1
			// selects T2.
			if (blocks != null && index < blocks.Count)
			{
				Block b = blocks[index];

				// Networkサポート用
				IBlockNetwork network = b as IBlockNetwork;
				if(network != null)
				{
					network.SendSave(b, network.ReceiveSave);
					return;
				}

				// Converts the type-relative index back to the full-list position so the key
				// matches the non-generic path; T2 above gets 2, key saveslot02.
				index = blockList_.FindIndex (obj => b == obj);

				// 保存キー
				string key = GetBlockKey (index);
				// ブロックをセーブ
				string json = b.GetJson ();
				Debug.SysLog ("key:" + key + ", json:" + json+", length:"+json.Length);
				SetString (key,json);
				// 保存を予約しておく
				b.ReserveSave (true);
				// SaveSlotLengthをセーブしておく
				if (0 < slotSize_) {
					PlayerPrefs.SetInt (keySaveSlotSize, slotSize_);
				}
			}
		}
		//! GetDefaultBlock
		protected Block GetBlock(int index = -1)
		{
			// A negative index falls back to currentIndex_.
			if (index < 0) {
				index = currentIndex_;
			}
	        if (blockList_ != null && 0 <= index && index < blockList_.Count)
	        {
	            return blockList_[index];
	        }
	        return null;
		}
		//! GetDefaultBlock
		protected T GetBlock<T>(int index = -1) where T:Block
		{
			if (index < 0) {
				index = currentIndex_;
			}
			// Casts every block to T and drops the ones that are not T, so index is a position
			// among T blocks only.
			List<T> blocks = blockList_.ConvertAll (input => input as T);
			blocks.RemoveAll (obj => obj == null);
			if (0 <= index && index < blocks.Count) {
				return blocks [index];
			}
			return null;
		}
		//! bit0 - bit7まで使用可能
		public bool IsFlag(int index, int number)
		{
			// Out-of-range indexes and blocks without IBlockFlags read as false.
			IBlockFlags flags = GetBlock(index) as IBlockFlags;
			if(flags != null)
			{
				return flags.IsFlag(number);
			}
			return false;
		}
		/// <summary>
		/// Uses GetBlock(-1), that is the block at currentIndex_.
		/// </summary>
		public bool IsFlag(int number)
		{
			IBlockFlags flags = GetBlock(-1) as IBlockFlags;
			if(flags != null)
			{
				return flags.IsFlag(number);
			}
			return false;
		}
		/// <summary>
		/// Does nothing when the block is missing or lacks IBlockFlags.
		/// </summary>
		public void SetFlag(int index, int number)
		{
			IBlockFlags flags = GetBlock(index) as IBlockFlags;
			if(flags != null)
			{
				flags.SetFlag(number);
			}
		}
		public void SetFlag(int number)
		{
			IBlockFlags flags = GetBlock(-1) as IBlockFlags;
			if(flags != null)
			{
				flags.SetFlag(number);
			}
		}
		public void ClearFlag(int index, int number)
		{
			IBlockFlags flags = GetBlock(index) as IBlockFlags;
			if(flags != null)
			{
				flags.ClearFlag(number);
			}
		}
		public void ClearFlag(int number)
		{
			IBlockFlags flags = GetBlock(-1) as IBlockFlags;
			if(flags != null)
			{
				flags.ClearFlag(number);
			}
		}
		//! bit0 - bit7まで使用可能
		public bool IsFlag<T>(int index, int number) where T:Block
		{
			// Same as IsFlag above, except that index counts only blocks of type T.
			IBlockFlags flags = GetBlock<T>(index) as IBlockFlags;
			if(flags != null)
			{
				return flags.IsFlag(number);
			}
			return false;
		}
		public bool IsFlag<T>(int number) where T:Block
		{
			IBlockFlags flags = GetBlock<T>(-1) as IBlockFlags;
			if(flags != null)
			{
				return flags.IsFlag(number);
			}
			return false;
		}
		public void SetFlag<T>(int index, int number) where T:Block
		{
			IBlockFlags flags = GetBlock<T>(index) as IBlockFlags;
			if(flags != null)
			{
				flags.SetFlag(number);
			}
		}
		public void SetFlag<T>(int number) where T:Block
		{
			IBlockFlags flags = GetBlock<T>(-1) as IBlockFlags;
			if(flags != null)
			{
				flags.SetFlag(number);
			}
		}
		public void ClearFlag<T>(int index, int number) where T:Block
		{
			IBlockFlags flags = GetBlock<T>(index) as IBlockFlags;
			if(flags != null)
			{
				flags.ClearFlag(number);
			}
		}
		public void ClearFlag<T>(int number) where T:Block
		{
			IBlockFlags flags = GetBlock<T>(-1) as IBlockFlags;
			if(flags != null)
			{
				flags.ClearFlag(number);
			}
		}
		//! 保存するブロックキーを取得する
		public static string GetBlockKey(int index = 0)
		{
			// Pads to two digits: index 3 gives saveslot03, 12 gives saveslot12, and 123 gives
			// saveslot123.
			return string.Format(DEFAULT_SAVE_SLOT_NAME, index);
		}
		//! MgrPlayerPrefs初期化
		public void InitializeOnce(int slotSize, bool auto, List<Block> blockList)
		{
			// Replaces any earlier settings; the caller's list is kept by reference, so blocks
			// added to it later are seen here.
			slotSize_ = slotSize;
			auto_ = auto;
			blockList_ = blockList;
		}
		//! MgrPlayerPrefs終了処理
		public void FinalizeOnce()
		{
			// Commits any saves still pending before shutdown.
			Flush ();
		}

		//--------------------------------------
		// ここから publicなメソッド、システム用
		//--------------------------------------
		//! 保存するデータが残っていた場合書き込む
		public void Flush()
		{
			// Does nothing unless at least one non-null block reports IsSave, so PlayerPrefs.Save
			// runs at most once per call.
			if (blockList_ != null) {
				bool isFlush = false;
				// 書き込みチェック
				for (int i = 0; i < blockList_.Count; i++) {
					// Null entries are skipped here and in the ForEach below.
					if (blockList_ [i] == null || blockList_ [i].IsSave() == false) {
						continue;
					}
					isFlush = true;
					break;
				}
				if (isFlush) {
					PlayerPrefs.Save ();
					// Marks are cleared only after PlayerPrefs.Save, so every block still marked
					// here counts as committed.
					blockList_.ForEach (block => {
						if (block != null && block.IsSave ()) {
							block.ReserveSave (false);
						}
					});
				}
			}
		}

		//--------------------------------------
		// ここから publicなメソッド、ユーザー側から利用するメソッド群
		//--------------------------------------
		//! LoadBlock
		public bool LoadBlock(int index = 0){
			// Here index is both the full-list position and the key number, so block and key
			// always correspond.
			Block block = GetBlock (index);
			// ブロックが保持しているキー
			string key = GetBlockKey (index);
			if (block != null && PlayerPrefs.HasKey (key) == true) {
				// Networkサポート用
				IBlockNetwork network = block as IBlockNetwork;
				if(network != null)
				{
					network.SendLoad(block, network.ReceiveLoad);
					// Network blocks return false: this method itself applies no data to them.
					return false;
				}

				// 受け取るデータ
				string jsonText = GetString (key,string.Empty);
				Debug.SysLog ("LoadBlock key:" + key + ", jsonText:" + jsonText+", length:"+jsonText.Length);
				// An empty stored string counts as no data.
				if (string.IsNullOrEmpty (jsonText)) {
					return false;
				}
                // 適用するブロックの判定がある場合はloadしないようにします
                // ブロックのデータ処理に移行してしまった場合に適用判定しかけの
                // データが場合によっては入れ替わったりすることもあるので、
                // 先に判定してから処理するようにします。
                var data = Serializer.ConvertJsonToData(jsonText);
                IBlockApply apply = block as IBlockApply;
                if (apply != null)
                {
                    if (!apply.IsAvailableApply(data))
                    {
                        return false;
                    }
                }
                
                // Setup receives the raw JSON text; the parsed data was used only for the apply
                // check.
                block.Setup (jsonText, index);
				return true;
			}
			return false;
		}
		//! LoadBlock
		public bool LoadBlock<T>(int index = 0) where T:Block{
			// index first selects the index-th T block, then is replaced by that block's full-list
			// position, which feeds both the key and Setup.
			T block = GetBlock<T>(index);
			// ブロックが保持しているキー
			index = blockList_.FindIndex (obj => block == obj);
			string key = GetBlockKey (index);
			if (block != null && PlayerPrefs.HasKey (key) == true) {
				// Networkサポート用
				IBlockNetwork network = block as IBlockNetwork;
				if(network != null)
				{
					network.SendLoad(block, network.ReceiveLoad);
					return false;
				}

				// 受け取るデータ
				string jsonText = GetString (key,string.Empty);
				Debug.SysLog("LoadBlock key:"+key+", jsonText:"+jsonText+", length:"+jsonText.Length);
				if (string.IsNullOrEmpty (jsonText)) {
					return false;
				}
                // 適用するブロックの判定がある場合はloadしないようにします
                // ブロックのデータ処理に移行してしまった場合に適用判定しかけの
                // データが場合によっては入れ替わったりすることもあるので、
                // 先に判定してから処理するようにします。
                var data = Serializer.ConvertJsonToData(jsonText);
                IBlockApply apply = block as IBlockApply;
                if (apply != null)
                {
                    if (!apply.IsAvailableApply(data))
                    {
                        return false;
                    }
                }
                block.Setup (jsonText, index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when no slot count was ever stored, an empty list for a stored count of 0,
		/// and otherwise every row from saveslot00 up to slot slotSize_-1 in key order.
		/// </summary>
		public List<Dictionary<string, object>> LoadAll()
		{
			List<Dictionary<string, object>> paramList = null;

			// セーブスロットの数を取得
			string jsonText = string.Empty;
			// Overwrites the slot size given to InitializeOnce with the stored one.
			slotSize_ = PlayerPrefs.GetInt (keySaveSlotSize, -1);
			if (slotSize_ < 0) {
				// 読み込み終了
				return null;
			}

			// 読み込んだデータを積んでおくリストを作る
			paramList = new List<Dictionary<string, object>> ();

			// 自動スロットからセーブスロットすべて読み込む
			for (int i = 0; i < slotSize_; i++) {
				string key = GetBlockKey (i);
				if (PlayerPrefs.HasKey (key) == true) {
					Block block = GetBlock (i);
					IBlockNetwork network = block as IBlockNetwork;
					if(network != null)
					{
						// Network blocks add no rows to the returned list.
						network.SendLoad(block, network.ReceiveLoad);
					}else{
						// 受け取るデータ
						jsonText = GetString (key,string.Empty);
						Debug.SysLog ("LoadAll key:" + key + ", loadJsonText:" + jsonText+", length:"+jsonText.Length);
						if (string.IsNullOrEmpty (jsonText)) {
							continue;
						}
	
						List<Dictionary<string, object>> params_ = Serializer.ConvertJsonToData (jsonText);
						if (params_.Count <= 0) {
							continue;
						}
						// Rows of each slot are appended in order; slots holding 2 and 3 rows give
						// 5 entries.
						for (int j = 0; j < params_.Count; j++) {
							paramList.Add (params_ [j]);
						}
					}
				}
			}
		
			// 読み込み終了
			return paramList;
		}

		//! SaveBlock 引数でセーブするインデックスを指定できる
		public void SaveBlock(int index = 0)
		{
			// Writes only into PlayerPrefs memory; call Flush to commit.
			SaveImpl (index);
		}
		//! SaveBlock 引数でセーブするインデックスを指定できる
		public void SaveBlock<T>(int index = 0) where T:Block
		{
			SaveImpl<T> (index);
		}
		//! AutoSave
		public void AutoSave()
		{
			// Skipped unless auto was enabled in InitializeOnce and the list has at least one
			// block.
			if(	auto_ == false ||
				blockList_ == null || blockList_.Count <= 0	)
			{
				return;
			}
			// Networkサポート用
			IBlockNetwork network = blockList_[AUTO_SAVE_SLOT_NUMBER] as IBlockNetwork;
			if(network != null)
			{
				network.SendSave(blockList_[AUTO_SAVE_SLOT_NUMBER], network.ReceiveSave);
				return;
			}

			// 保存キー
			string key = GetBlockKey (AUTO_SAVE_SLOT_NUMBER);
			// ブロックをセーブ
			string json = blockList_ [AUTO_SAVE_SLOT_NUMBER].GetJson ();
			Debug.SysLog ("key:" + key + ", json:" + json+", length:"+json.Length);
			// Unlike SaveImpl, this does not record SaveSlotSize.
			SetString (key,json);
			// 保存を予約しておく
			blockList_ [AUTO_SAVE_SLOT_NUMBER].ReserveSave (true);
		}
		//! AutoSave
		public void AutoSave<T>() where T:Block
		{
			if(	auto_ == false ||
				blockList_ == null || blockList_.Count <= 0	)
			{
				return;
			}
			// 総数文だけT型を保持している数を持っておく
			List<T> blocks = blockList_.ConvertAll (input => input as T);
			blocks.RemoveAll (obj => obj == null);
			// The auto slot here means the first T block in list order, whose key still uses its
			// full-list position.
			Block b = blocks[AUTO_SAVE_SLOT_NUMBER];

			// Networkサポート用
			IBlockNetwork network = b as IBlockNetwork;
			if(network != null)
			{
				network.SendSave(b, network.ReceiveSave);
				return;
			}

			int index = blockList_.FindIndex (obj => b == obj);
			// 保存キー
			string key = GetBlockKey (index);
			// ブロックをセーブ
			string json = b.GetJson ();
			Debug.SysLog ("key:" + key + ", json:" + json+", length:"+json.Length);
			SetString (key,json);
			// 保存を予約しておく
			b.ReserveSave (true);
		}
		//! AutoLoad
		public void AutoLoad()
		{
			// Works like LoadBlock(0) but skips the IBlockApply check and returns no result.
			if (auto_ == false) {
				return;
			}
			// ブロックの取得
			Block block = GetBlock (AUTO_SAVE_SLOT_NUMBER);
			// ブロックが保持しているキー
			string key = GetBlockKey (AUTO_SAVE_SLOT_NUMBER);
			if (block != null && PlayerPrefs.HasKey (key) == true) {
				// Networkサポート用
				IBlockNetwork network = block as IBlockNetwork;
				if(network != null)
				{
					network.SendLoad(block, network.ReceiveLoad);
					return;
				}

				// 受け取るデータ
				string jsonText = GetString (key,string.Empty);
				Debug.SysLog ("key:"+key+", json:"+jsonText+", length:"+jsonText.Length);
				if (string.IsNullOrEmpty (jsonText) == false) {
					// ブロックに送る
					block.Setup (jsonText, AUTO_SAVE_SLOT_NUMBER);
				}
			}
		}
		//! AutoLoad
		public void AutoLoad<T>() where T:Block
		{
			if (auto_ == false) {
				return;
			}
			// ブロックの取得
			T block = GetBlock<T> (AUTO_SAVE_SLOT_NUMBER);
			// ブロックが保持しているキー
			int index = blockList_.FindIndex (obj => block == obj);
			string key = GetBlockKey (index);
			if (block != null && PlayerPrefs.HasKey (key) == true) {
				// Networkサポート用
				IBlockNetwork network = block as IBlockNetwork;
				if(network != null)
				{
					network.SendLoad(block, network.ReceiveLoad);
					return;
				}

				// 受け取るデータ
				string jsonText = GetString (key,string.Empty);
				if (string.IsNullOrEmpty (jsonText) == false) {
					// ブロックに送る
					block.Setup (jsonText, AUTO_SAVE_SLOT_NUMBER);
				}
			}
		}
	}
}
