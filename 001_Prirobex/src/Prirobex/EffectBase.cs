using UnityEngine;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// An effect played by MgrEffect. It follows a transform (plus an offset) or stays where it was
	/// put; unless it loops it ends by itself once playTime_ seconds have passed. Destroy fades its
	/// graphics out over the given time, then destroys its GameObject, which also takes it off
	/// MgrEffect's list. Its time stands still while MgrEffect.Pause is set.
	/// </summary>
	public class EffectBase : MonoBehaviour
	{
		//==========================================
		// 変数宣言
		//==========================================
		/// <summary>
		/// Seconds that one play of the effect lasts.
		/// </summary>
		[SerializeField]
		private float playTime_ = 1f;

		private Transform target_;
		private Vector3 offset_;
		private bool loop_;
		private float time_;
		private FadeController fade_;
		private Graphic[] graphics_;
		private float[] alphas_;

		//==========================================
		// パブリック関数定義
		//==========================================
		public void SetTransform( Transform target ) {
			this.target_ = target;
			this.Follow();
		}

		public void SetOffset( Vector3 offset ) {
			this.offset_ = offset;
			this.Follow();
		}

		public void SetPosition( Vector3 pos ) {
			this.target_ = null;
			this.transform.position = pos;
		}

		public void SetLoop( bool loop ) {
			this.loop_ = loop;
		}

		/// <summary>
		/// Ends the effect: at once when fadeTime is 0, else after fading out over fadeTime seconds.
		/// </summary>
		public void Destroy( float fadeTime ) {
			if ( fadeTime <= 0f ) {
				UnityEngine.Object.Destroy( this.gameObject );
				return;
			}
			if ( null != this.fade_ ) {
				return;
			}
			this.graphics_ = this.GetComponentsInChildren<Graphic>( true );
			this.alphas_ = new float[ this.graphics_.Length ];
			for ( int i = 0; i < this.graphics_.Length; i++ ) {
				this.alphas_[ i ] = this.graphics_[ i ].color.a;
			}
			this.fade_ = new FadeController( fadeTime, FadeType.FADEOUT );
		}

		//==========================================
		// プライベート関数定義
		//==========================================
		private void LateUpdate() {
			if ( MgrEffect.Pause ) {
				return;
			}
			this.Follow();

			if ( null != this.fade_ ) {
				this.fade_.Update( Time.deltaTime );
				for ( int i = 0; i < this.graphics_.Length; i++ ) {
					if ( null == this.graphics_[ i ] ) {
						continue;
					}
					Color color = this.graphics_[ i ].color;
					color.a = this.alphas_[ i ] * this.fade_.GetRatio();
					this.graphics_[ i ].color = color;
				}
				if ( this.fade_.IsComplete ) {
					UnityEngine.Object.Destroy( this.gameObject );
				}
				return;
			}

			if ( false == this.loop_ ) {
				this.time_ += Time.deltaTime;
				if ( this.playTime_ <= this.time_ ) {
					UnityEngine.Object.Destroy( this.gameObject );
				}
			}
		}

		private void OnDestroy() {
			if ( MgrEffect.IsValidateInstance() ) {
				MgrEffect.Instance.RemoveList( this );
			}
		}

		private void Follow() {
			if ( null != this.target_ ) {
				this.transform.position = this.target_.position + this.offset_;
			}
		}
	}
}
