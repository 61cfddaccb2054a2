/*
 * Shows the yes/no answer prompt with a countdown animation and tells VrScene when time runs out.
 * Show turns on head gesture updates and restarts the animations; Select or Hide stops the
 * countdown so NoReaction is not sent afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Prirobex;
using Mlib;

public class WaitingReply : MonoBehaviour
{
    public GameObject count;
    public Animator countAnim;
    public Animator yesHeadAnim;
    public Animator noHeadAnim;
    public Animator yesObj;
    public Animator noObj;
    public Animator countObj;

    bool playing;

    public VrScene main
    {
        get;
        set;
    }
    public CameraGesture gesture
    {
        get;
        set;
    }

    public void Show()
    {
        playing = true;

        gesture.isUpdate = true;

        gameObject.SetActive(true);
        // Turning the countdown object off and on again restarts its animator from the beginning.
        countAnim.gameObject.SetActive(false);
        countAnim.gameObject.SetActive(true);
        yesHeadAnim.Play("head_YES");
        noHeadAnim.Play("head_NO");
        yesObj.Play("scale_in");
        noObj.Play("scale_in");
        countObj.Play("scale_in");
    }

    public void Hide()
    {
        playing = false;
        gesture.isUpdate = false;

        gameObject.SetActive(false);
        countAnim.gameObject.SetActive(false);
    }

    public enum Reaction { Yes, No, Through }

    public void Select(Reaction rea)
    {
        playing = false;

        gesture.isUpdate = false;

        // The chosen answer plays scale_decision and the other scale_out; Through sends both out.
        yesObj.Play(rea == Reaction.Yes ? "scale_decision" : "scale_out");
        noObj.Play(rea == Reaction.No ? "scale_decision" : "scale_out");
        countObj.Play("scale_out");
    }

    void Update()
    {
        // normalizedTime reaches 1 once the countdown clip has played through; playing is cleared
        // first so NoReaction is sent only once.
        if (playing && countAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            playing = false;
            main.NoReaction();
        }
    }
}
