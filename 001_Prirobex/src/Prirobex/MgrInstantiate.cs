using UnityEngine;

namespace Prirobex
{
public class MgrInstantiate : MgrBase<MgrInstantiate>
{
	public static MgrInstantiate Instance
	{
		get
		{
            if (instance_ == null)
				instance_ = CreateManagerInstance();

			return instance_;
		}
	}

	/// <summary>
	/// Thin wrappers around Object.Instantiate that add log lines before and after the call.
	/// </summary>
	public Object Instantiate(Object original)
	{
		Debug.SysLog("Instantiate.Start!! original:" + original);
		var obj = Object.Instantiate(original);
		Debug.SysLog("Instantiate.Finish!! original:" + original);
		return obj;
	}

	public T Instantiate<T>(T original) where T : Object
	{
		Debug.SysLog("Instantiate<T>.Start!! original:" + original);
		var obj = Object.Instantiate(original);
		Debug.SysLog("Instantiate<T>.Finish!! original:" + original);
		return obj;
	}

	/// <summary>
	/// The original is a GameObject or one of its components (its object is cloned); the component
	/// is added when missing, so a non-null result always has T.
	/// </summary>
	public T Instantiate<T>(Object original) where T : Component
	{
		Debug.SysLog("Instantiate<T>.Start!! original:" + original);
        var obj = Instantiate(original is Component ? ((Component)original).gameObject : original) as GameObject;
        if (obj != null)
        {
			T found = obj.GetComponent<T>();
			if (found == null)
			{
			    found = obj.AddComponent<T>();
			}
			Debug.SysLog("Instantiate<T>.Finish!! found:" + found);
            return found;
        }
		Debug.SysLog("Instantiate<T>.Error!! null = original as GameObject!!");
        return null;
	}
}
}
