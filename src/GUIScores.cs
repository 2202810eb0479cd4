/*
 * Holds one static flag, posted, which starts false and survives scene loads.
 */
using UnityEngine;

[System.Serializable]
public class GUIScores : MonoBehaviour {
	[System.NonSerialized]
	public static bool posted = false;
}
