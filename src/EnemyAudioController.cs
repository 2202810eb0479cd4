/*
 * Plays an enemy's looping walk sound and one-shot fall sound through its AudioSource at the
 * GUISettingss.volumeFX volume, with full 3D spatial blend set in Start.
 */
using UnityEngine;

[System.Serializable]
public class EnemyAudioController : MonoBehaviour {

	public AudioClip walkSound;
	public AudioClip fallSound;
	
	public void Start () {
		GetComponent<AudioSource>().spatialBlend = 1f;
	
	}
	
	public void Update () {
	
	}
	
	public void PlayWalkSound(float speed){
		// The walk loop restarts only when the source is silent or the pitch differs, so calling
		// this every frame doesn't restart the clip.
		if((!GetComponent<AudioSource>().isPlaying)||(GetComponent<AudioSource>().pitch != speed)){
			GetComponent<AudioSource>().Stop ();
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().pitch = speed;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().clip = walkSound;
			GetComponent<AudioSource>().Play ();
		}
	}
	
	public void PlayFallSound(){
		GetComponent<AudioSource>().Stop ();
		
		GetComponent<AudioSource>().pitch = 1f;
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().clip = null;
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().PlayOneShot(fallSound);
	
	}
}
