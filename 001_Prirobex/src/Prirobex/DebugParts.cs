using Prirobex;

namespace Prirobex
{
	/// <summary>
	/// デバッグ画面用パーツ.
	/// </summary>
	public abstract class DebugParts
	{
	}
}
