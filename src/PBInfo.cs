/*
 * Scene-wide services for the game: Awake stores the single Instance and the starting orientation,
 * Update raises onOrientationChanged whenever the screen switches between landscape and portrait,
 * and OnApplicationPause raises onResumeAfterPause on return from the background. The static
 * helpers work on a transform's subtree and turn arrays into invariant-culture text and back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// Scene-wide helpers: hierarchy tools, saving arrays as text, event logging, sharing, and the
/// orientation and resume events.
/// </summary>
public class PBInfo : MonoBehaviour {

	public static PBInfo Instance;

	public static event Action onOrientationChanged;
	public static event Action onResumeAfterPause;

	/// <summary>
	/// True while width exceeds height; a square screen counts as portrait.
	/// </summary>
	private bool landscape;

	void Awake () {
		Instance = this;
		landscape = Screen.width > Screen.height;
	}

	void Update () {
		// Fires once per switch, since landscape is flipped to match straight away.
		if (landscape != Screen.width > Screen.height) {
			landscape = !landscape;
			if (onOrientationChanged != null)
				onOrientationChanged();
		}
	}

	void OnApplicationPause (bool paused) {
		// Fires only when paused is false, so going into the background raises nothing.
		if (!paused && onResumeAfterPause != null)
			onResumeAfterPause();
	}

	public static void DestoryAllChildren (Transform parent) {
		foreach (Transform child in parent)
			Destroy(child.gameObject);
	}

	public static void MoveToLayer (Transform root, int layer) {
		root.gameObject.layer = layer;
		foreach (Transform child in root)
			MoveToLayer(child, layer);
	}

	/// <summary>
	/// Reads count values from text split at separator; a value that is not there reads as missing.
	/// </summary>
	public static T[] ArrayFromString<T> (string text, char separator, int count, T missing) {
		string[] parts = text.Split(separator);
		T[] result = new T[count];
		for (int i = 0; i < count; i++)
			result[i] = i < parts.Length ? (T)Convert.ChangeType(parts[i], typeof(T), CultureInfo.InvariantCulture) : missing;
		return result;
	}

	public static string StringFromArray<T> (T[] array, char separator) {
		List<string> parts = new List<string>();
		foreach (T value in array)
			parts.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
		return string.Join(separator.ToString(), parts.ToArray());
	}

	public static void LogEvent (string eventName) {
		Debug.Log("Event: " + eventName);
	}

	public static void ShareScreenShot (string imagePath, string text, string subjectOrLink, bool forceFacebook = false) {
		AndroidShare.Share(imagePath, text, subjectOrLink, forceFacebook);
	}
}
