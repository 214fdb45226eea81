// Stand-in for the Android share sheet. No other app is reached: the call prints what would be
// shared.
using System;

public static class AndroidShare
{
	public static void Share(string imagePath, string text, string subjectOrLink, bool facebookOnly)
	{
		Console.WriteLine("[share" + (facebookOnly ? " to Facebook" : "") + "] " + text + " | " + subjectOrLink + (imagePath != null ? " | image " + imagePath : ""));
	}
}
