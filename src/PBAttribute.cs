using UnityEngine;


/// <summary>
/// Names a skin; label is the name shown for the puppy.
/// </summary>
public class PBAttribute : MonoBehaviour {

	public string label;
}
