/*
 * Each frame sets height y = 1 - 2 × aspect, so an aspect of 1.5 gives y = -2.
 */
using UnityEngine;

[System.Serializable]
public class CameraFix : MonoBehaviour
{
	public void Update () {
		float _y = 1-Camera.main.aspect*2;
		Vector3 _pos = transform.position;
		_pos.y = _y;
		transform.position = _pos;
	}
}
