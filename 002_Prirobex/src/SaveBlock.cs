/*
 * Holds the saved player state: a 64-bit flag set, VR mode, text window position, day count,
 * favor, language and save time. It also reads and writes the BGM, SE and voice volumes, which
 * live in the audio managers. GetData wraps one dictionary for saving, and Setup parses JSON and
 * loads it only if it holds exactly one dictionary. SetDictionary fills in defaults for missing
 * keys. IsFlag, SetFlag and ClearFlag work by bit index and reject indexes outside the array.
 */
using Prirobex; using UnityEngine; using System; using System.Collections.Generic; using System.Runtime.Serialization; using System.Collections; using System.Globalization;

public class SaveBlock : Block, IBlockFlags
{
	/// <summary>
	/// Values are bit indexes into bitArray_; Day1 through Day7 take bits 31 to 37, all below
	/// DEFAULT_FLAG_SIZE.
	/// </summary>
	public enum Flag
	{
		ReaScenarioUnlock = 0,

		Day1_AnalyticsFlag = 31,
		Day2_AnalyticsFlag,
		Day3_AnalyticsFlag,
		Day4_AnalyticsFlag,
		Day5_AnalyticsFlag,
		Day6_AnalyticsFlag,
		Day7_AnalyticsFlag,
	}

	const string keyNumber_ = "number_";
	const string keyBitArray_ = "bitArray_";
	const string keyVrMode_ = "vrMode_";
	const string keyTWPos_ = "twPos_";
	const string keyDays_ = "days_";
	const string keyFavor_ = "favor_";
	const string keyLang_ = "lang_";

	const string keyBGMVol_ = "BGMVol_";
	const string keySEVol_ = "SEVol_";
	const string keyVoiVol_ = "VoiVol_";

	const string keyTime_ = "time_";

	/// <summary>
	/// Minimum flag count; a shorter array that was loaded is padded up to this size.
	/// </summary>
	const int DEFAULT_FLAG_SIZE = 64;
	
	bool reserveSave_;

	byte number_ = 1;
	BitArray bitArray_;

	int vrMode_ = (int)VRMODE.VR;
	int textWindowPosition_ = (int)TEXT_WINDOW_POS.BRIGHT;

	int days_ = 0;

	int favor_ = 18;

	DateTime time_ = DateTime.Now;

	int language_;

	public SaveBlock()
	{
		number_ = 1;
		bitArray_ = new BitArray(DEFAULT_FLAG_SIZE, false);
		// The volumes are not held by this object, so the constructor writes the defaults straight
		// into the managers.
		MgrBGM.Instance.Volume = 0.5f;
		MgrSE.Instance.Volume = 0.5f;
		MgrVoice.Instance.Volume = 0.5f;

		days_ = 0;
		favor_ = 18;

		language_ = 0;

		time_ = DateTime.Now;
	}

	public SaveBlock(Dictionary<string, object> dict)
	{
		// index becomes the fallback for number_ when the dictionary has no number key.
		SetDictionary(dict, 1);
	}
	
	public int Number { get { return number_; } }
	public BitArray BitFlag { get { return bitArray_; } }
	
	public int VrMode 
	{ 
		get { return vrMode_; } 
		set { vrMode_ = value; } 
	}
	
	public int TextWindowPosition 
	{ 
		get { return textWindowPosition_; } 
		set { textWindowPosition_ = value; }
	}

	public int Days 
	{ 
		get { return days_; } 
		set { days_ = value; }
	}

	public int Favor 
	{ 
		get { return favor_; } 
		set { favor_ = value; }
	}

	public DateTime Time 
	{ 
		get { return time_; } 
		set { time_ = value; }
	}

	public int Language 
	{ 
		get { return language_; } 
		set { language_ = value; }
	}

	void SetDictionary(Dictionary<string, object> dict, int index = 1)
	{
		// The cast to byte keeps only the low eight bits, so 257 would load as 1.
		number_ = (byte)DictionaryUtility.ToInt(dict, keyNumber_, index);

		bitArray_ = new BitArray(DEFAULT_FLAG_SIZE, false);

		var bitstr = DictionaryUtility.ToString(dict, keyBitArray_);

		if(!string.IsNullOrEmpty(bitstr))
		{
			bitArray_ = BitArrayUtility.ToBitArray(bitstr);
		}

		// Padding example: a 40-bit array is copied into 64 bools, with bits 40 to 63 left false;
		// longer arrays are kept as they are.
		if(bitArray_.Count < DEFAULT_FLAG_SIZE)
		{
			bool[] temp = new bool[DEFAULT_FLAG_SIZE];
			bitArray_.CopyTo(temp, 0);
			bitArray_ = new BitArray(temp);
		}

		vrMode_ = DictionaryUtility.ToInt(dict, keyVrMode_);

		textWindowPosition_ = DictionaryUtility.ToInt(dict, keyTWPos_);

		MgrBGM.Instance.Volume = DictionaryUtility.ToFloat(dict, keyBGMVol_, 0.5f);
		MgrSE.Instance.Volume = DictionaryUtility.ToFloat(dict, keySEVol_, 0.5f);
		MgrVoice.Instance.Volume = DictionaryUtility.ToFloat(dict, keyVoiVol_, 0.5f);

		days_ = DictionaryUtility.ToInt(dict, keyDays_, 0);
		favor_ = DictionaryUtility.ToInt(dict, keyFavor_, 18);
		language_ = DictionaryUtility.ToInt(dict, keyLang_, 0);

		// The time is stored as the string form of DateTime.ToBinary, and a missing key falls back
		// to the current time.
		string tickStr = DictionaryUtility.ToString(dict, keyTime_, DateTime.Now.ToBinary().ToString());

		time_ = DateTime.FromBinary(System.Convert.ToInt64(tickStr));

		DebugLog(dict);
	}

	Dictionary<string, object> GetDictionary()
	{
		var dict = new Dictionary<string, object>();
	
		dict.Add(keyNumber_, number_);

		var bitstr = BitArrayUtility.ToString(bitArray_);
		dict.Add(keyBitArray_, bitstr);

		dict.Add(keyVrMode_, vrMode_);

		dict.Add(keyTWPos_, textWindowPosition_);

		dict.Add(keyBGMVol_, MgrBGM.Instance.Volume);
		dict.Add(keySEVol_,  MgrSE.Instance.Volume);
		dict.Add(keyVoiVol_, MgrVoice.Instance.Volume);

		dict.Add(keyDays_, days_);
		dict.Add(keyFavor_, favor_);
		dict.Add(keyLang_, language_);

		// Saving also sets time_ to now, so Time afterwards reports the moment of the last save.
		time_ = DateTime.Now;

		dict.Add(keyTime_, time_.ToBinary().ToString());

		DebugLog(dict);

		return dict;
	}

	void DebugLog(Dictionary<string, object> dict)
	{
		var dictEx = new DictionaryEx<string, object>(dict);

		Debug.Log(dictEx.ToString());
	}

	public bool IsFlag(int number)
	{
		if(bitArray_ != null)
		{
			// An index out of range logs a warning and reads as false rather than throwing.
			if(0 <= number && number < bitArray_.Count)
			{
				return bitArray_.Get(number);
			}
			else
			{
				Debug.LogWarning("number is ArrayIndex Out of Bounds!!");
			}
		}
		else
		{
			Debug.LogWarning("bitArray_ is null Error!!");
		}

		return false;
	}

	public void SetFlag(int number)
	{
		if(bitArray_ != null)
		{
			if(0 <= number && number < bitArray_.Count)
			{
				bitArray_.Set(number, true);
			}
			else
			{
				Debug.LogWarning("number is ArrayIndex Out of Bounds!!");
			}
		}
		else
		{
			Debug.LogWarning("bitArray_ is null Error!!");
		}
	}

	public void ClearFlag(int number)
	{
		if(bitArray_ != null)
		{
			if(0 <= number && number < bitArray_.Count)
			{
				bitArray_.Set(number, false);
			}
			else
			{
				Debug.LogWarning("number is ArrayIndex Out of Bounds!!");
			}
		}
		else
		{
			Debug.LogWarning("bitArray_ is null Error!!");
		}
	}

	public override bool IsSave()
	{
		return reserveSave_;
	}
	
	public override void ReserveSave(bool enable)
	{
		reserveSave_ = enable;
	}
	
	protected override List<Dictionary<string, object>> GetData()
	{
		var list = new List<Dictionary<string, object>>();
		list.Add( GetDictionary() );

		return list;
	}

	public override void Setup(string json, int index)
	{
		var loadList = Serializer.ConvertJsonToData(json);

		// Any other count logs an error and leaves the current state as it was.
		if(loadList.Count == 1)
		{
			SetDictionary(loadList[0], index);
		}
		else
		{
			Debug.LogError("loadList.Count:" + loadList.Count + ", Error!!");
		}
	}
}
