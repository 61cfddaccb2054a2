/*
 * In Awake, sets the listed RectTransforms, BoxColliders and BoxCollider2Ds to the current screen
 * size in pixels, then disables the component, so the resize happens once for the object's
 * lifetime. Each array is handled only when it is non-null and non-empty. The collider arrays are
 * filtered to box shapes first, so sphere, capsule, circle or other colliders in them are left
 * unchanged. The screen size is built as a Vector3 whose z is 0, and that value flows into every
 * target.
 */
using System;
using UnityEngine;

namespace Prirobex
{
	/// <summary>
	/// 画面サイズを満たすRectTransformクラス.
	/// </summary>
	public class RectTransformFitScreenSize : MonoBehaviour
	{
		#region :SerializeField variables

		/// <summary>
		/// ターゲットとなるトランスフォーム
		/// </summary>
		[SerializeField]
		private RectTransform[] resizeTransforms_ = null;

		/// <summary>
		/// ターゲットとなるコライダ.
		/// </summary>
		[SerializeField]
		private Collider[] resizeColliders_ = null;

		/// <summary>
		/// ターゲットとなるコライダ.
		/// </summary>
		[SerializeField]
		private Collider2D[] resizeColliders2d_ = null;
		#endregion

		#region // Private functions.

		/// <summary>
		/// サイズの適応.
		/// </summary>
		/// <param name="transArray">サイズ適応にターゲットとなるトランスフォーム.</param>
		/// <param name="size">スクリーンサイズ.</param>
		private void ResizeRectTransforms(RectTransform[] transArray, Vector3 size)
		{
			// 拡張率の適応.
			Array.ForEach(transArray, transform =>
			{
				// Null entries in the serialized array are skipped.
				if(transform != null)
				{
					// sizeDelta is a Vector2, so the Vector3 converts implicitly and the zero z is
					// dropped.
					transform.sizeDelta = size;
				}
			});
		}

		/// <summary>
		/// 適応対象となるボックスコライダの検索を行う.
		/// </summary>
		/// <param name="colliArray">対象となるコライダの配列.</param>
		/// <returns>ボックスコライダのリスト.</returns>
		private T[] FindColliders<T>(Collider[] colliArray) where T : Collider
		{
			// Matching compares exact runtime types, so a subclass of T would not be selected. The
			// surviving elements are then cast to T.
			return Array.ConvertAll(Array.FindAll(colliArray, collider => collider.GetType() == typeof(T)), collider => (T)collider);
		}

		/// <summary>
		/// サイズの適応.
		/// </summary>
		/// <param name="colliArray">サイズ適応にターゲットとなるトランスフォーム.</param>
		/// <param name="size">スクリーンサイズ.</param>
		private void ResizeColliders(Collider[] colliArray, Vector3 size)
		{
			// 適応先のボックスコライダを取得する.
			BoxCollider[] boxArray = this.FindColliders<BoxCollider>(colliArray);

			// ボックスコライダの拡張率の適応
			if(boxArray != null && 0 < boxArray.Length)
			{
				Array.ForEach(boxArray, box =>
				{
					// The z of the size is 0 here. For example, a 1920x1080 screen gives a
					// BoxCollider size of (1920, 1080, 0).
					box.size = size;
				});
			}
		}

		/// <summary>
		/// 適応対象となるボックスコライダの検索を行う.
		/// </summary>
		/// <param name="colliArray">対象となるコライダの配列.</param>
		/// <returns>ボックスコライダのリスト.</returns>
		private T[] FindColliders2D<T>(Collider2D[] colliArray) where T : Collider2D
		{
			// This uses the same exact-type filter as FindColliders, applied to 2D colliders.
			return Array.ConvertAll(Array.FindAll(colliArray, collider => collider.GetType() == typeof(T)), collider => (T)collider);
		}

		/// <summary>
		/// サイズの適応.
		/// </summary>
		/// <param name="colliArray">サイズ適応にターゲットとなるトランスフォーム.</param>
		/// <param name="size">スクリーンサイズ.</param>
		private void ResizeColliders2D(Collider2D[] colliArray, Vector3 size)
		{
			// 適応先のボックスコライダ2Dを取得する.
			BoxCollider2D[] boxArray = this.FindColliders2D<BoxCollider2D>(colliArray);

			// ボックスコライダ2Dの拡張率の適応
			if(boxArray != null && 0 < boxArray.Length)
			{
				Array.ForEach(boxArray, box =>
				{
					// BoxCollider2D.size is a Vector2, so only the screen width and height are
					// used.
					box.size = size;
				});
			}
		}
		#endregion

		#region // Unity's functions.

		/// <summary>
		/// 最初のフレーム更新直前に実行される処理.
		/// </summary>
		private void Awake()
		{
			// スクリーンサイズを取得
			Vector3 worldSize = new Vector3(Screen.width, Screen.height);

			// 拡張率の適応.
			if(this.resizeTransforms_ != null && 0 < this.resizeTransforms_.Length)
			{
				// 拡張率のリセット.
				this.ResizeRectTransforms(this.resizeTransforms_, worldSize);
			}

			// ボックスコライダの拡張率の適応.
			if(this.resizeColliders_ != null && 0 < this.resizeColliders_.Length)
			{
				// 拡張.
				this.ResizeColliders(this.resizeColliders_, worldSize);
			}

			// ボックスコライダ2Dの拡張率の適応.
			if(this.resizeColliders2d_ != null && 0 < this.resizeColliders2d_.Length)
			{
				// 拡張.
				this.ResizeColliders2D(this.resizeColliders2d_, worldSize);
			}

			// コンポーネントの処理を止める.
			this.enabled = false;
		}
		#endregion
	}
}
