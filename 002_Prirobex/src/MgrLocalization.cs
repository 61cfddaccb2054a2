using System;
using System.Collections.Generic;
using Prirobex;
using System.IO;
using UnityEngine;

/// <summary>
/// mgr localization.
/// </summary>
public class MgrLocalization : MgrBase<MgrLocalization> {
	public enum Language {
		Japanese,
		English,
	}

	/*---- read/write property ----*/
	/// <summary>
	/// Gets a value indicating whether this <see cref="MgrLocalization"/> is dirty.
	/// </summary>
	/// <value><c>true</c> if dirty; otherwise, <c>false</c>.</value>
	public bool Dirty { get; private set; }

	/*---- public method ----*/
	public static MgrLocalization Instance {
		get {
			if (null == MgrLocalization.instance_) {
				if(null == MgrApplication.Instance){
					MgrLocalization.instance_ = CreateManagerInstance("MgrApplication");
				}
				else{
				MgrLocalization.instance_ = MgrApplication.Instance.GetComponent<MgrLocalization>();
				}
			}
			return MgrLocalization.instance_;
		}
	}

	/*---- protected method ----*/
	protected override void OnInitialize() {

		Dirty = false;
		preDirty = Dirty;
	}
	protected override void OnUpdate() {
		// Dirty set during the previous frame is cleared now, so listeners see it for exactly one
		// frame.
		if (preDirty) {
			Dirty = false;
		}
		preDirty = Dirty;
	}


	public void LoadFile(Language value){

		// Reloading replaces all strings, so switching language leaves no keys from the old file.
		localizeDict_.Clear();
		var text = MgrResource.Instance.Load<TextAsset>("Language/" + value.ToString());
		var sr = new StringReader(text.text);
		while(sr.Peek() > -1){
			// Each line is key=value, and the value may hold '='; a line without '=', such as a
			// blank one, is skipped, and a repeated key throws on Add.
			var element = sr.ReadLine().Split(new char[] { '=' }, 2);
			if (element.Length < 2) continue;
			// Literal \n sequences in the file become real newlines.
			localizeDict_.Add(element[0].Trim(), element[1].Replace("\\n", "\n").Trim());
		}
		// Dirty stays true for one update frame and is then cleared by OnUpdate.
		Dirty = true;
	}

  public string Get(string key) {
    if (localizeDict_.ContainsKey(key)) {
      return localizeDict_[key];
    }
    // Missing keys yield an empty string rather than throwing.
    return string.Empty;
  }
  /*---- private member ----*/
  bool preDirty;
  private Dictionary<string, string> localizeDict_	= new Dictionary<string, string>();
}
