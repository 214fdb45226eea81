using UnityEngine;


/// <summary>
/// Shows timeRemaining in seconds on the label it sits on; with changeColor the label turns red in
/// the last seconds.
/// </summary>
public class TimeLeftTicker : MonoBehaviour {

	public float timeRemaining;
	public bool changeColor;
	public float warningTime = 5f;

	private UILabel label;
	private Color normalColor;

	void Start () {
		label = GetComponent<UILabel>();
		normalColor = label.color;
	}

	void Update () {
		label.text = timeRemaining.ToString("N1");
		label.color = (changeColor && timeRemaining <= warningTime) ? Color.red : normalColor;
	}
}
