/*
 * Uses the same sequencing as AutoPlayAnimation but drives an Animator. A clip counts as playing
 * while layer 0's current state has the clip's name, so the Animator's states must be named after
 * the clips. Update moves to the next clip when that name stops matching, and returns to 0 at the
 * end if loopIndex_ is set. It does nothing while the animator is missing or the clip array is
 * missing or empty.
 */
using UnityEngine;



namespace Prirobex

{

	/// <summary>

	/// Animationの自動ループ用

	/// </summary>

	public class AutoPlayAnimator : MonoBehaviour

	{

		[SerializeField]

		Animator targetAnim_;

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
		
		public AnimationClip CurrentAnimationClip
		{
			get
			{
				// Indexes the array directly, so the array must be non-null and CurrentIndex in
				// range before IsPlaying() is used.
				return animClipArray_[CurrentIndex];
			}
		}

		public int NextCurrentIndex
		{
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
			if (targetAnim_ != null && IsPlaying())
			{
				targetAnim_.Stop();
			}
		}

		public bool IsPlaying()
		{
			return IsPlaying(CurrentAnimationClip.name);
		}

		public bool IsPlaying(string name)
		{
			if (!IsValidate())
			{
				return false;
			}
			
			return targetAnim_.GetCurrentAnimatorStateInfo(0).IsName(name);
		}

		public void Reset()
		{
			StopAnimation();
			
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
			if (targetAnim_ == null || !IsPlaying())
			{
				return false;
			}

			if (IsRange(index))
			{
				return IsPlaying(animClipArray_[index].name);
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
			
			// Plays when either the clip at CurrentIndex or the requested clip is not the current
			// state; CurrentIndex moves to index only when Play is issued.
			if (!IsPlaying() || !IsPlaying(animClipArray_[index].name))
			{
				targetAnim_.Play(animClipArray_[index].name);
				
				CurrentIndex = index;
			}
		}

		bool IsValidate()
		{
			if (targetAnim_ == null || animClipArray_ == null || animClipArray_.Length <= 0)
			{
				return false;
			}
			
			return true;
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
			if (!IsValidate()) {
				return;
			}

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
