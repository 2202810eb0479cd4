using UnityEngine;

[System.Serializable]
public class GUIAbout : MonoBehaviour {
	[System.NonSerialized]
	public static bool coincharged = false;
	[System.NonSerialized]
	public static int koins = 0;
	// The koin register on the publisher's server: where the key's koins are checked, and where one is charged.
	[System.NonSerialized]
	public static string thepaddress = "http://www.downloads-host.example/koins/check.php";
	[System.NonSerialized]
	public static string theppaddress = "http://www.downloads-host.example/koins/charge.php";
	[System.NonSerialized]
	public static bool unibill = false;
	// The trial: the game stays locked.
	[System.NonSerialized]
	public static bool unlocked = false;
}
