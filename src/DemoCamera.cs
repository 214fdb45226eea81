using UnityEngine;


/// <summary>
/// Keeps the camera from dropping below minYValue.
/// </summary>
public class DemoCamera : MonoBehaviour {
	
	private Transform trans;
	public float minYValue = 2.3f;

	// Use this for initialization
	void Start () {
		trans = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () {

		if (trans.position.y < minYValue) {
			Vector3 pos = trans.position;
			pos.y = minYValue;
			trans.position = pos;
		}
	}
}
