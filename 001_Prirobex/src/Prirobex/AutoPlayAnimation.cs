/*
 * Plays animClipArray_ in order on a legacy Animation. Start plays the clip at CurrentIndex. On
 * each Update, once that clip is no longer playing, it starts the next one. After the last clip it
 * restarts at 0 if loopIndex_ is set.
 */
using UnityEngine;



namespace Prirobex

{

	/// <summary>

	/// Animationの自動ループ用

	/// </summary>

	public class AutoPlayAnimation : MonoBehaviour

	{

		[SerializeField]

		Animation targetAnim_;

		[SerializeField]

		AnimationClip[] animClipArray_;

		[SerializeField]

		bool loopIndex_;

		

		

		

		int currentIndex_;

		

		public int CurrentIndex
		{
			set{ currentIndex_ = value; }
			get{ return currentIndex_; }
		}

		public int NextCurrentIndex
		{
			// Example: with 3 clips and currentIndex_ 2, val is 3, which is out of range, so -1
			// comes back and IsRange rejects it in Update.
			get
			{
				var val = currentIndex_ + 1;

				if (animClipArray_ != null && 0 <= val && val < animClipArray_.Length)
				{
					return val;
				}

				return -1;
			}
		}

		public void StopAnimation()
		{
			if (targetAnim_ != null && targetAnim_.isPlaying)
			{
				targetAnim_.Stop();
				// Reset turns the component back on after this, before it plays index 0.
				targetAnim_.enabled = false;
			}
		}

		public void Reset()
		{
			StopAnimation();
			if (targetAnim_ != null)
			{
				targetAnim_.enabled = true;
			}
			
			CurrentIndex = 0;
			PlayAnimation(CurrentIndex);
		}

		bool IsRange(int index)
		{
			if (animClipArray_ != null && 0 <= index && index < animClipArray_.Length)
			{
				return true;
			}
			
			return false;
		}

		bool IsPlayAnimation(int index)
		{
			if (targetAnim_ == null || !targetAnim_.isPlaying)
			{
				return false;
			}

			if (IsRange(index))
			{
				return targetAnim_.IsPlaying(animClipArray_[index].name);
			}
			
			return false;
		}

		void PlayAnimation(int index)
		{
			if (!IsRange(index))
			{
				Debug.SysLogWarning("!IsRange(" + index + ")");
				return;
			}
			
			// CurrentIndex changes only when a play is actually issued; if the clip is already
			// running, the index stays as it is.
			if (!targetAnim_.isPlaying || !targetAnim_.IsPlaying(animClipArray_[index].name))
			{
				targetAnim_.Play(animClipArray_[index].name);
				
				CurrentIndex = index;
			}
		}

		void ReplayAnimation()
		{
			StopAnimation();
			
			CurrentIndex = 0;
			PlayAnimation(CurrentIndex);
		}
		
		void Start()
		{
			PlayAnimation(CurrentIndex);
		}

		void Update()
		{
			if (!IsPlayAnimation(CurrentIndex))
			{
				if (IsRange(NextCurrentIndex))
				{
					PlayAnimation(NextCurrentIndex);
				}
				else if (loopIndex_)
				{
					ReplayAnimation();
				}
			}
		}

	}
}
