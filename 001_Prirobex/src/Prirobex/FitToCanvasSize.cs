/*
 * Sizes this object's RectTransform from a CanvasScaler. It switches the scaler to
 * ScaleWithScreenSize, sets the scaler's reference resolution to the current screen size, and sets
 * sizeDelta to that resolution times rate_. Start makes one attempt, and Update retries every
 * frame until Apply reports true, then disables the component. Startup supplies the canvas, scaler
 * and rate from code, and ReApply runs the sizing again on demand.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// 画面サイズを満たすRectTransformクラス.
	/// </summary>
	public class FitToCanvasSize : MonoBehaviour
	{
		#region :SerializeField variables

		/// <summary>
		/// ターゲットの先.
		/// </summary>
		[SerializeField]
		private Canvas targetCanvas_;

		/// <summary>
		/// Canvasスケーラ.
		/// </summary>
		[SerializeField]
		private CanvasScaler targetScaler_;

		/// <summary>
		/// 拡張率.
		/// </summary>
		[SerializeField]
		private float rate_	= 1.0f;
		#endregion

		#region :Private variables

		/// <summary>
		/// 一度適応させたら勝手に消す.
		/// </summary>
		private bool apply_;
		#endregion

		#region // Unity's function.

		/// <summary>
		/// 最初のフレーム更新直前に実行される処理.
		/// </summary>
		private void Start()
		{
			// 一度適応させたフラグを立てる.
			this.apply_ = this.Apply();
		}

		/// <summary>
		/// フレーム単位の更新を行う処理.
		/// </summary>
		private void Update()
		{
			// 未実行.
			if(this.apply_ == false)
			{
				// 適応を行う.
				this.apply_ = this.Apply();

				// 適用済.
				if(this.apply_)
				{
					// Once the component is disabled, Update stops and the size is not recomputed
					// on later screen changes unless ReApply is called.
					this.enabled = false;
				}
			}
		}
		#endregion

		#region // Private functions.

		/// <summary>
		/// 適応を行う.
		/// </summary>
		/// <returns>適応を行ったか.</returns>
		private bool Apply()
		{
			// nullチェック.
			if(this.targetCanvas_ == null)
			{
				// Returning true counts as finished, so a missing canvas ends the retries instead
				// of logging a warning every frame.
				Debug.SysLogWarning("targetCanvas_ == null!!");
				return true;
			}

			// オーバーレイ, ワールド未対応.
			if(this.targetCanvas_.renderMode == UnityEngine.RenderMode.ScreenSpaceOverlay ||
			   this.targetCanvas_.renderMode == UnityEngine.RenderMode.WorldSpace)
			{
				// Only a ScreenSpaceCamera canvas reaches the sizing code below.
				Debug.SysLogWarning("Unimplemented!!");
				return true;
			}

			// RectTransformを取得.
			RectTransform rect = this.gameObject.GetComponent<RectTransform>();

			// This returns false only when the scaler or the RectTransform is missing, which keeps
			// Update retrying.
			if(this.targetScaler_ != null && rect != null)
			{
				// 画面に収める.
				targetScaler_.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;

				if(this.targetScaler_.referenceResolution.x != Screen.width || this.targetScaler_.referenceResolution.y != Screen.height)
				{
					// 画面サイズを保存 -> CanvasScalerで使用する
					this.targetScaler_.referenceResolution = new Vector2(Screen.width, Screen.height);
				}

				// CanvasScalerの内容を取得して拡大率を指定.
				rect.sizeDelta = targetScaler_.referenceResolution * rate_;

				// For example, a 1280x720 screen with rate 2 gives a sizeDelta of 2560x1440.
				return true;
			}

			// 適応を行わなかった.
			return false;
		}
		#endregion

		#region // Public functions.

		/// <summary>
		/// 開始.
		/// </summary>
		/// <param name="canvas">Canvas.</param>
		/// <param name="canvasScaler">Canvasスケーラ.</param>
		/// <param name="rate">サイズ割合.</param>
		public void Startup(Canvas canvas, CanvasScaler canvasScaler, float rate = 1.0f)
		{
			// 設定される.
			this.targetCanvas_	= canvas;
			// Startup only stores the values. Start, Update or ReApply applies them later.
			this.targetScaler_	= canvasScaler;
			this.rate_			= rate;
		}

		/// <summary>
		/// 再適応を行う.
		/// </summary>
		public void ReApply()
		{
			// 一度適応させたフラグを立てる.
			this.apply_ = this.Apply();
		}
		#endregion
	}
}
