/*
 * Keeps background music playing across scene loads: it waits while the Splash scene is loaded,
 * applies GUISettingss.volumeBG, then restarts the clip every 158 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class bw : MonoBehaviour {
	public virtual void Awake() {
		DontDestroyOnLoad(transform.gameObject);
	}
	
	// Use this for initialization
	public virtual void Start () {
	    StartCoroutine(PlaySongs());
	}
	
	public virtual System.Collections.IEnumerator PlaySongs () {
		while (Application.loadedLevelName == "Splash") {
			yield return new WaitForSeconds(1 * Time.timeScale);
		}
		
		GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		
		while (true)
		{
			GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(158);
			yield return null;
		}
	}
	
	public virtual void Update () {
		// Volume is re-read only in the Settings scene, so changes made there are heard at once.
		if (Application.loadedLevelName == "Settings") {
			GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		}
	}
}
