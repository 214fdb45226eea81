using System;
using UnityEngine;


public class FreePlayPanel : MonoBehaviour {

	private const string kFREEPLAYSIZE = "kFPS";
	
	public const int MAZESIZESTEPS = 12;
	
	public UILabel mazeSizeLabel;
	public UISlider mazeSizeSlider;
	
	public static int mazeSize;
	
	
	// Use this for initialization
	void Start () {

		mazeSizeSlider.value = PlayerPrefs.GetFloat(kFREEPLAYSIZE, 0);
		mazeSizeSlider.numberOfSteps = MAZESIZESTEPS;
		SliderChanged();
	}
	
	
	/// <summary>
	/// Maps the slider to an odd maze size from 7 to 31, for example a value of 0.5 gives Lerp 6,
	/// so 6*2+7 = 19. It also stores the slider position.
	/// </summary>
	public void SliderChanged () {
		
		mazeSize = ((int)Mathf.Lerp(0, MAZESIZESTEPS, mazeSizeSlider.value))*2 + 7;
		mazeSizeLabel.text = String.Format("Maze Size: {0}", mazeSize);
		PlayerPrefs.SetFloat(kFREEPLAYSIZE, mazeSizeSlider.value);
		PlayerPrefs.Save();
	}

	
	//	Call this to find the appropriate slider position to match a given maze size. It's the reverse
	//	of the computation done immediately above.
	public static int FreePlayIndexForSize(int size)
	{
		// Example: size 19 gives (19-7)/2 = 6.
		return (size - 7) / 2;
	}
}
