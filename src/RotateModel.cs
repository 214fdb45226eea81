/*
 * Spins the object every frame around the rotation vector after triggerTurn is called, with a
 * speed scale optionally randomized between minRange and maxRange and optionally reversed, until
 * stopTurn halts it.
 */
using UnityEngine;

public class RotateModel : MonoBehaviour {
	
	public Vector3 rotation;
	public bool randomDirection = false;
	
	public float minRange = 1f;
	public float maxRange = 1f;
	
	private float turnScale = 1f;
	
	private bool isTurning;
	
	private Transform trans;
	
	// Use this for initialization
	void Start () {
		isTurning = false;
		trans = transform;
	} // end Start
	
	// Update is called once per frame
	void Update () {
		
		if(isTurning)
		{
			// Scaling by deltaTime makes the rotation degrees per second, independent of frame
			// rate.
			trans.Rotate(rotation*turnScale*Time.deltaTime);
		}
		
	} // end Update
	
	public void triggerTurn()
	{
		isTurning = true;
		
		if(minRange != maxRange)
		{
			turnScale = Random.Range(minRange, maxRange);
		}
		else
		{
			turnScale = 1f;
		}
		
		if(randomDirection)
		{
			if(Random.value < 0.5f)
				turnScale *= -1;
		}
	} // end triggerTurn
	
	public void stopTurn()
	{
		isTurning = false;
		
	} // end stopTurn
} // end RotateModel
