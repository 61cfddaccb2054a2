/*
 * Moves a fade value linearly between from and to over sec seconds, advanced by Update with each
 * frame's delta time. FADEOUT and FADEIN_UI run from 1 down to 0, and FADEIN and FADEOUT_UI run
 * from 0 up to 1. The other constructor takes any endpoints, but the type still sets the
 * direction. Reset puts progress at from and skips the next Update.
 */
using UnityEngine;

namespace Prirobex {
	public class FadeController {
		private const float ThresholdValue = 0.01f;

		private FadeType type_;
		private float from_;
		private float to_;
		private float progress_;
		private float sec_;

		private bool startFrame_ = true;

		public FadeController(float sec, FadeType type) {
			if(type == FadeType.FADEIN_UI || type == FadeType.FADEOUT) {
				this.Reset(sec, 1, 0, type);
			} else
			if(type == FadeType.FADEOUT_UI || type == FadeType.FADEIN) {
				this.Reset(sec, 0, 1, type);
			}
		}

		public FadeController(float sec, float from, float to, FadeType type) {
			this.Reset(sec, from, to, type);
		}

		public FadeType Type {
			get {
				return this.type_;
			}
		}

		public float From {
			get {
				return this.from_;
			}
		}

		public float To {
			get {
				return this.to_;
			}
		}

		public float Progress {
			get {
				return this.progress_;
			}
		}

		public bool IsComplete {
			get {
				// Complete means within 0.01 of the target, so a fade to 0 finishes once progress
				// is below 0.01.
				if(this.to_ - ThresholdValue < this.progress_ && this.progress_ < this.to_ + ThresholdValue) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// タイマーの更新
		/// </summary>
		/// <param name="deltaTime">前フレームとの時間差.</param>
		public void Update(float deltaTime) {

			// The first frame's delta is dropped, so the fade starts moving on the second Update.
			if(this.startFrame_) {
				this.startFrame_ = false;
				return;
			}

			if(this.type_ == FadeType.FADEIN_UI || this.type_ == FadeType.FADEOUT) {
				// With sec 0.5 and delta 0.1, each frame subtracts 0.2, so 1 falls to 0 over five
				// moving frames. The clamps hold progress between to and from.
				this.progress_ -= (deltaTime / this.sec_);
				this.progress_ = Mathf.Max(this.progress_, this.to_);
				this.progress_ = Mathf.Min(this.progress_, this.from_);

			} else
			if(this.type_ == FadeType.FADEOUT_UI || this.type_ == FadeType.FADEIN) {
				this.progress_ += (deltaTime / this.sec_);
				this.progress_ = Mathf.Max(this.progress_, this.from_);
				this.progress_ = Mathf.Min(this.progress_, this.to_);
			}
		}

		/// <summary>
		/// フェード割合の取得
		/// </summary>
		public float GetRatio() {
			// A type equal to the enum's default value reports 0 whatever the progress.
			if(this.type_ == default(FadeType)) { return 0;}
			return this.Progress;
		}

		private void Reset(float sec, float from, float to, FadeType type) {
			this.from_ = from;
			this.to_ = to;
			this.type_ = type;
			this.sec_ = sec;
			this.progress_ = this.from_;
			this.startFrame_ = true;

			// A duration of zero or less starts at to, so IsComplete is true at once.
			if(this.sec_ <= float.Epsilon) {
				this.progress_ = this.to_;
			}
		}
	}
}
