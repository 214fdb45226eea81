/*
 * Rotates the object continuously by rotateSpeed degrees per second on each axis.
 */
using UnityEngine;

public class SlowRotate : MonoBehaviour {
	public Vector3 rotateSpeed;
	
	public Transform trans;
	
	// Use this for initialization
	void Start () {
		trans = transform;
	} // end Start
	
	// Update is called once per frame
	void Update () {
		trans.Rotate(rotateSpeed*Time.deltaTime);
	} // end Update
} // end SlowRotate
