/*
 * Keeps the Animator's JumpDown flag true only while this object overlaps a trigger collider named
 * JumpTrigger.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour {
	
	private Animator animator;
	
	// Use this for initialization
	void Start () {
		animator = gameObject.GetComponent<Animator>();
	} // end Start
	
	void OnTriggerEnter (Collider col)
	{
		// Matches by exact GameObject name, so any other collider entering is ignored.
		if (col.gameObject.name == "JumpTrigger")
		{
			animator.SetBool("JumpDown", true);
		}
	} // end OnTriggerEnter
	
	void OnTriggerExit (Collider col)
	{
		if (col.gameObject.name == "JumpTrigger")
		{
			animator.SetBool("JumpDown", false);
		}
	} // end OnTriggerExit
} // end AnimTriggers
