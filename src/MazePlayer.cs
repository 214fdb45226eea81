using UnityEngine;


/// <summary>
/// Marks the critter that runs the maze. skinHolder is the child that holds the skin's parts and
/// its Animation.
/// </summary>
public class MazePlayer : MonoBehaviour {

	public GameObject skinHolder;
}
