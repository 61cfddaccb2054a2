/*
 * Turns itself off in Start, so Unity stops calling its per-frame methods.
 */
using UnityEngine;



/// <summary>

/// AnimationClipからのSE再生(歩行SE用)

/// </summary>

public class AnimationClipPlaySE : MonoBehaviour 
{
    void Start()
    {
        enabled = false;
    }
}
