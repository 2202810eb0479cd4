/*
 * Plays a looping walk sound through this object's fully 3D AudioSource at a pitch set by the
 * caller. PlayWalkSound restarts the loop only when nothing is playing or the speed changed, so
 * calling it every frame keeps one loop running until StopSound.
 */
using UnityEngine;
[System.Serializable]
public class GnomeAudioController : MonoBehaviour {
	public AudioClip walkSound;

	public virtual void Start() {
		GetComponent<AudioSource>().spatialBlend = 1;
	}
	public virtual void Update() {
	}
	public virtual void PlayWalkSound(float speed) {
		if (!GetComponent<AudioSource>().isPlaying || GetComponent<AudioSource>().pitch != speed) {
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().pitch = speed;
			GetComponent<AudioSource>().loop= true;
			GetComponent<AudioSource>().clip = walkSound;
			GetComponent<AudioSource>().Play();
		}
	}
	public virtual void StopSound() {
		GetComponent<AudioSource>().Stop();
	}
	public virtual void Main() {
	}
}
