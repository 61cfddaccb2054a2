using UnityEngine;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// デバッグウィンドウのコントローラ.
	/// </summary>
	public class DebugWindowController : Image
	{
	}
}
