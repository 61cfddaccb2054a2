using UnityEngine;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// デバッグページのコントローラ.
	/// </summary>
	public class DebugPageController
	{
	}
}
