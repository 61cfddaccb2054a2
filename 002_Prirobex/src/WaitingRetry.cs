/*
 * Shows the retry yes/no prompt and enables head gesture updates while it is open. Unlike
 * WaitingReply it has no countdown, so it stays up until Select or Hide; VrScene keeps track of
 * whether it is waiting.
 */
using UnityEngine;
using UnityEngine.UI;

using Prirobex;
using Mlib;


public class WaitingRetry : MonoBehaviour
{
    public CameraGesture gesture;
    public Animator yesHeadAnim;
    public Animator noHeadAnim;
    public Animator yesObj;
    public Animator noObj;
    public Animator textObj;

    public void Show()
    {
        gameObject.SetActive(true);
        gesture.isUpdate = true;

        yesHeadAnim.Play("head_YES");
        noHeadAnim.Play("head_NO");
        yesObj.Play("scale_in");
        noObj.Play("scale_in");
        textObj.Play("scale_in");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        gesture.isUpdate = false;
    }

    public enum Reaction { Yes, No, Through }

    public void Select(Reaction rea)
    {
        gesture.isUpdate = false;

        yesObj.Play(rea == Reaction.Yes ? "scale_decision" : "scale_out");
        noObj.Play(rea == Reaction.No ? "scale_decision" : "scale_out");
        textObj.Play("scale_out");
    }
}
