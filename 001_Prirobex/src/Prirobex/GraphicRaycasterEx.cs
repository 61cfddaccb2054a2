namespace Prirobex
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// レイキャストの優先度を指定できる <see cref="UnityEngine.UI.GraphicRaycaster"/> 拡張
	/// </summary>
	public class GraphicRaycasterEx : GraphicRaycaster
	{
		/// <summary>
		/// 優先度
		/// </summary>
		public int priority;

		/// <summary>
		/// 優先度を取得する
		/// </summary>
		public override int sortOrderPriority
		{
			// Overrides the sort priority the event system uses to order this raycaster against
			// others, taken from the priority field.
			get
			{
				return priority;
			}
		}
	}
}
