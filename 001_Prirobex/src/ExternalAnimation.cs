/*
 * Wraps one clip on a legacy Animation component so callers can play, check, pause, resume and
 * stop it. Every action first checks that both serialized references are set, and does nothing or
 * returns false when either is missing. Pausing works by setting the clip state's speed to 0 and
 * keeping the old speed in backupSpeed_. UnPause puts that speed back.
 */
using System;
using UnityEngine;

// ワンショットアニメーションの外部処理
[Serializable]
public class ExternalAnimation
{
    // アニメーション設定用
    [SerializeField]
    private Animation animation_ = null;

    // アニメーションクリップ設定用
    [SerializeField]
    private AnimationClip animationClip_ = null;

    // 一時停止用のスピード退避
    private float backupSpeed_ = 0;

    public string AnimationClipName
    {
        get { return animationClip_ != null ? animationClip_.name : string.Empty; }
    }

    // オブジェクトの有効チェック
    private bool IsValidate()
    {
        if (animation_ == null || animationClip_ == null)
        {
            Debug.SysLogError("animation_ == null || animationClip_ == null Error!!");
            return false;
        }

        return true;
    }

    /**
     * 外部呼び出し用のプロパティ(アニメーション再生中かどうか)
     */
    public bool IsPlaying()
    {
        if (IsValidate() && animation_.isPlaying && animation_.IsPlaying(animationClip_.name))
        {
            return true;
        }

        return false;
    }

    // アニメーションをPlay 正常にPlayならtrue それ以外はfalse
    public bool Play()
    {
        if (IsValidate())
        {
            animation_.Play(animationClip_.name);
            return true;
        }

        return false;
    }

    // アニメーションの一時停止
    public void Pause()
    {
        if (IsValidate() == false)
        {
            return;
        }

        // A positive backupSpeed_ marks the clip as paused, so a second Pause keeps the speed
        // saved by the first instead of overwriting it with 0.
        if (backupSpeed_ <= 0f)
        {
            AnimationState state = animation_[animationClip_.name];
            if (state != null)
            {
                backupSpeed_ = state.speed;
                state.speed = 0f;
            }
        }
    }

    // アニメーションの一時停止から戻す
    public void UnPause()
    {
        if (IsValidate() == false)
        {
            return;
        }

        if (0f < backupSpeed_)
        {
            AnimationState state = animation_[animationClip_.name];
            if (state != null)
            {
                state.speed = backupSpeed_;
                backupSpeed_ = 0f;
            }
        }
    }

    // アニメーションの停止（完全停止）
    public void Stop()
    {
        if (IsValidate() == false)
        {
            return;
        }

        if (animation_.isPlaying)
        {
            // Called without a clip name, this stops every clip on the component, not just
            // animationClip_.
            animation_.Stop();
        }
    }
}
