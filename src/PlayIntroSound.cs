using UnityEngine;

[System.Serializable]
public class PlayIntroSound : MonoBehaviour {
	// The major version of this build, and the one published; nothing fetches a newer one, so they are equal.
	[System.NonSerialized]
	public static int mayorversion = 1;
	[System.NonSerialized]
	public static int publmayorversion = 1;
	// The stored key code.
	[System.NonSerialized]
	public static string thecode = PlayerPrefs.GetString("KeyCode", string.Empty);

	public static bool mobile {
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}
}
