using UnityEngine;


namespace Prirobex
{
	/// <summary>
	/// Debug クラス
	/// </summary>
	public class MgrDebug : MgrBase<MgrDebug>
	{
	}
}
