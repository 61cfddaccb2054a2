using System;
using UnityEngine;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// 画面全体に白や黒をかぶせて表示非表示処理を担うクラス.
	/// </summary>
	public class UIFadeController
	{
		#region // Const variables.

		/// <summary>
		/// デフォルト.
		/// </summary>
		private const float DEFAULT_FADE_TIME = 0.5f;
		#endregion

		#region // private variables.

		/// <summary>
		/// ボードイメージ.
		/// </summary>
		private RawImage board_;

		/// <summary>
		/// フェードコントローラ.
		/// </summary>
		private FadeController fadeController_;

		/// <summary>
		/// プライオリティ.
		/// </summary>
		private int priority_;
		#endregion
	
		#region // Public functions.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="priority">ソートプライオリティ.</param>
		public UIFadeController( int priority )
		{
			// 設定アップ.
			this.priority_ = priority;

			// スクリーンサイズ.
			Vector2 screenSize = new Vector2(Screen.width, Screen.height);

			// Logged once at construction, because the board is sized from the screen size at that
			// moment.
			Debug.SysLog("size:{" + screenSize.x + ", " + screenSize.y + "}");

			// ボードイメージを作る.
			this.board_ = MgrUI.Instance.CreateRawImage(string.Empty, this.priority_, Vector2.zero, screenSize);
			// The board may not be created, so every member below checks board_ for null.
			if(this.board_ != null)
			{
				// 綺麗に名前を付けておく.
				this.board_.gameObject.name = "UIFadeImage";
			}
		}

		/// <summary>
		/// 表示されているか.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				if(this.board_ != null)
				{
					return this.board_.enabled;
				}

				return false;
			}
		}

		/// <summary>
		/// 表示状態にする.
		/// </summary>
		public bool Visible
		{
			set
			{
				if(this.board_ != null)
				{
					this.board_.enabled = value;
				}
			}
		}

		/// <summary>
		/// 有効状態か取得する.
		/// </summary>
		public bool IsActive
		{
			get
			{
				if(this.board_ != null)
				{
					return this.board_.gameObject.activeSelf;
				}

				return false;
			}
		}

		/// <summary>
		/// 有効状態を設定する.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		public bool Active
		{
			set
			{
				if(this.board_ != null && this.board_.gameObject.activeSelf != value)
				{
					this.board_.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 遷移処理が完了しているかどうか
		/// </summary>
		public bool IsComplete
		{
			get
			{
				if(this.fadeController_ != null)
				{
					// The fade counts as complete only after Update has cleared fadeController_ on
					// the last frame.
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// 開始.
		/// </summary>
		/// <param name="canvas">Canvas.</param>
		/// <param name="scaler">Canvas-scaler.</param>
		public void Startup(Canvas canvas, CanvasScaler scaler)
		{
			// フィット処理を入れる.
			FitToCanvasSize fit = this.board_.GetComponent<FitToCanvasSize>();
			if(fit == null)
			{
				// 機能アップ.
				fit = this.board_.gameObject.AddComponent<FitToCanvasSize>();
			}

			// 開始.
			if(fit != null)
			{
				// The 2.0 rate makes the board twice the reference resolution, so it covers the
				// screen with margin.
				fit.Startup(canvas, scaler, 2.0f);
			}
		}

		/// <summary>
		/// 開始.
		/// </summary>
		/// <param name="canvas">Canvas.</param>
		/// <param name="scaler">Canvas-scaler.</param>
		/// <param name="priority">ソートプライオリティ.</param>
		public static UIFadeController Create(Canvas canvas, CanvasScaler scaler, int priority = 0)
		{
			// 生成.
			UIFadeController ctrl = new UIFadeController(priority);

			// 開始.
			if(ctrl != null)
			{
				ctrl.Startup(canvas, scaler);
			}

			// 返す.
			return ctrl;
		}

		/// <summary>
		/// フェードインさせる (ホワイトアウト).
		/// </summary>
		/// <param name="time">かかる時間[秒].</param>
		public void WhiteIn( float time = DEFAULT_FADE_TIME )
		{
			// フェードの設定.
			SetupFade( FadeType.FADEIN_UI, time );

			// イメージの色を変更する.
			SetupColor( Color.white );

			// 表示化.
			this.Visible = true;
		}

		/// <summary>
		/// フェードアウトさせる (ホワイトイン).
		/// </summary>
		/// <param name="time">かかる時間[秒].</param>
		public void WhiteOut( float time = DEFAULT_FADE_TIME )
		{
			// フェードの設定.
			SetupFade( FadeType.FADEOUT_UI, time );

			// イメージの色を変更する.
			SetupColor( Color.white );

			// 表示化.
			this.Visible = true;
		}

		/// <summary>
		/// フェードインさせる (ブラックアウト).
		/// </summary>
		/// <param name="time">かかる時間[秒].</param>
		public void FadeIn( float time = DEFAULT_FADE_TIME )
		{
			// フェードの設定.
			SetupFade( FadeType.FADEIN_UI, time );

			// イメージの色を変更する.
			SetupColor( Color.black );

			// 表示化.
			this.Visible = true;
		}

		/// <summary>
		/// フェードアウトさせる (ブラックイン).
		/// </summary>
		/// <param name="time">かかる時間[秒].</param>
		public void FadeOut( float time = DEFAULT_FADE_TIME )
		{
			// フェードの設定.
			SetupFade( FadeType.FADEOUT_UI, time );

			// イメージの色を変更する.
			SetupColor( Color.black );

			// 表示化.
			this.Visible = true;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		/// <param name="deltaTime">デルタ時間[秒].</param>
		public void Update(float deltaTime)
		{
			// フェードの処理中か.
			if(this.fadeController_ != null)
			{
				// フェードの処理.
				this.fadeController_.Update( deltaTime );

				// 今の割合を取得する.
				float rate = this.fadeController_.GetRatio();

				// 画像アルファの更新.
				this.UpdateBoardAlpha( rate );

				// 終わったか
				if(this.fadeController_.IsComplete)
				{
					// アルファ値を最終値で上書き.
					this.UpdateBoardAlpha( this.fadeController_.To );

					// 画像アルファ値がほぼ 0 なら.
					if(this.board_ != null)
					{
						// A fade that ends fully transparent also hides the board, so it no longer
						// draws.
						if(this.board_.color.a <= float.Epsilon)
						{
							// 遷移完了で非表示にする
							Visible = false;
						}
					}

					// 遷移処理を完了させる
					fadeController_ = null;
				}
			}
		}

		/// <summary>
		/// プライオリティの設定.
		/// </summary>
		/// <param name="priority">プライオリティ.</param>
		public void SetPriority(int priority)
		{
			// 設定アップ.
			this.priority_ = priority;

			// プライオリティの設定.
			if(this.board_ != null)
			{
				MgrUI.Instance.SetPriority(this.board_.gameObject, this.priority_);
			}
		}
		#endregion

		#region // Protected functions.

		/// <summary>
		/// 画像アルファの更新.
		/// </summary>
		/// <param name="rate">アルファ値.</param>
		protected void UpdateBoardAlpha( float rate )
		{
			if(this.board_ != null)
			{
				// ビューの色取得.
				Color col = this.board_.color;

				// アルファを割合に.
				col.a = rate;

				// 設定.
				this.board_.color = col;
			}
		}

		/// <summary>
		/// フェード情報の設定.
		/// </summary>
		/// <param name="type">タイプ.</param>
		/// <param name="time">かかる時間[秒].</param>
		protected void SetupFade(FadeType type, float time)
		{
			if(type == FadeType.INVALID)
			{
				// ログ出力.
				Debug.SysLogWarning(string.Format("type:{0} is invalid!!", type));
				// An INVALID type leaves any running fade untouched.
				return;
			}

			// ビューをフェード.
			if(this.fadeController_ == null)
			{
				// ビュー作成.
				this.fadeController_ = new FadeController( time, type );
			}
			else
			{
				// 目標アルファ.
				float toAlpha = (type == FadeType.FADEIN_UI) ? 0.0f : 1.0f;

				// ビュー作成.
				FadeController newView = new FadeController( time, this.fadeController_.Progress, toAlpha, type );

				// フェードを引き継がせる
				this.fadeController_ = newView;
			}
		}

		/// <summary>
		/// カラーの設定.
		/// </summary>
		/// <param name="color">カラー.</param>
		protected void SetupColor( Color color )
		{
			// The alpha comes from the new fade's current ratio, so changing colour mid-fade keeps
			// the alpha where it is.
			if(this.board_ != null && this.fadeController_ != null)
			{
				// アルファ値を割合に.
				color.a = this.fadeController_.GetRatio();

				// カラーを設定.
				this.board_.color = color;
			}
		}
		#endregion
	}
}
