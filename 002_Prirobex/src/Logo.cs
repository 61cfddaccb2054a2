/*
 * Logo scene: plays each Animator's Fade_In_Out state in array order, moving on at normalized time
 * 1 or on Fire1, which stops and hides the current one; after the last, it starts the inner
 * FadeBlack transition and sets Title as next.
 */
using UnityEngine;
using Prirobex;

public class Logo : SceneBase
{
	/*---- Serialize field ----*/
	public Animator[] anim;
	/*---- private member ----*/
	int current;
	/*---- public method ----*/
	public void Start() {
		current = -1;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public override void OnUpdate() {
		// current is -1 before the first update and anim.Length once finished, which stops all
		// work.
		if (current >= anim.Length) return;

		if (current == -1) {
			current = 0;
			anim[0].Play("Fade_In_Out", 0, 0);
			FCMController.RegistDeviceToken();
		}
		else {
			if(MgrInput.GetButtonDown(MgrInput.ButtonType.Fire1)) {
				anim[current].Stop();
				anim[current].gameObject.SetActive(false);
			}
			else if(anim[current].GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
				return;
			}
			
			current++;
			if (current == anim.Length) {
				MgrTransition.Instance.InnerTransition(MgrTransition.Type.FadeBlack);
				Prirobex.MgrScene.Instance.SetNext(SceneTable.ID.TITLE);
			}
			else {
				anim[current].Play("Fade_In_Out", 0, 0);
			}
		}
	}
}
