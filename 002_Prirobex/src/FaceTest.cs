/*
 * Sets five blend shape weights, indices 6 to 10, on the SkinnedMeshRenderer of the object named
 * meshName, from the a, i, u, e and o sliders (0 to 100). Writing in LateUpdate lets them override
 * animation applied that frame.
 */
using UnityEngine;

public class FaceTest : MonoBehaviour {

  public string meshName;
  [Range(0.0f, 100.0f)]
  public float a;
  [Range(0.0f, 100.0f)]
  public float i;
  [Range(0.0f, 100.0f)]
  public float u;
  [Range(0.0f, 100.0f)]
  public float e;
  [Range(0.0f, 100.0f)]
  public float o;

  SkinnedMeshRenderer target;

  // Use this for initialization
  void Start () {
    var meshObject = GameObject.Find(meshName);
    if (meshObject != null) target = meshObject.GetComponent<SkinnedMeshRenderer>();
  }
	
	// Update is called once per frame
	void LateUpdate () {
    // If Start found no object or no renderer, this stays a no-op.
    if (target == null) return;

    target.SetBlendShapeWeight(6, a);
    target.SetBlendShapeWeight(7, i);
    target.SetBlendShapeWeight(8, u);
    target.SetBlendShapeWeight(9, e);
    target.SetBlendShapeWeight(10, o);
	}
}
