/*
 * Resets world rotation to identity every frame, so the object never turns.
 */
using UnityEngine;

[System.Serializable]
public class SpiderColliderController : MonoBehaviour{
	
	public virtual void Update () {
		transform.rotation = Quaternion.identity;
	}
}
