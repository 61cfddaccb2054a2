/*
 * Scene base: Awake runs MgrApplication's one-time setup before the scene's OnInitialize; Update
 * forwards to OnUpdate.
 */
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	/*---- private method ----*/
	void Awake() {
		Debug.Log("SceneBase Awake:" + name);
		MgrApplication.Instance.InitializeOnce();
		OnInitialize();
	}

	void Update() {
		OnUpdate();
	}

	/*---- public method ----*/
	public virtual void OnInitialize() {
	}

	public virtual void OnUpdate() {
	}
}
