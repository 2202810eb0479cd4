/*
 * Plays the ball's one-shot effects on a single shared AudioSource at the GUISettingss.volumeFX
 * volume. Each method sets volume and pitch before playing, because the croak's random pitch would
 * otherwise carry over to the next effect. BallController picks the method and the clip index.
 */
using UnityEngine;

[System.Serializable]
public class BallAudioController : MonoBehaviour
{
	public AudioClip[] croakSounds;
	public AudioClip[] powerUpSounds;
	public AudioClip[] powerDownSounds;
	public AudioClip[] powerUpReleaseSounds;
	public AudioClip bounceSound;
	public AudioClip breakSound;
	public AudioClip chompSound;
	public AudioClip jumpSound;
	
	public virtual void  Update()
	{
	}
	
	public virtual void  PlayCroak()
	{
		//Sound
		int nSound = Random.Range(0, croakSounds.Length);
		float pitch = Random.Range(0.85f, 1.5f);
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = pitch;
		GetComponent<AudioSource>().PlayOneShot(croakSounds[nSound]);
	}
	
	public virtual void  PlayBounce()
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		// Pitch is reset to 1 because PlayCroak leaves the shared source at a random pitch.
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(bounceSound);
	}
	
	public virtual void  PlayJump()
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(jumpSound);
	}
	
	public virtual void  PlayBreak()
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(breakSound);
	}
	
	public virtual void  PlayChomp()
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(chompSound);
	}
	
	/// <summary>
	/// BallController passes 0 for release and size clips and 1 for speed clips.
	/// </summary>
	public virtual void  PlayPowerUp(int index)
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(powerUpSounds[index]);
	}
	
	public virtual void  PlayPowerUpRelease(int powerUp)
	{
		// Power-up numbers start at 1, so 1 and 2 play clips 0 and 1; 3 and above fall back to a
		// croak.
		if (powerUp < 3)
		{
			GetComponent<AudioSource>().pitch = 1;
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().PlayOneShot(powerUpReleaseSounds[powerUp - 1]);
		}
		else
		{
			PlayCroak();
		}
	}
	
	/// <summary>
	/// Uses the same index convention as PlayPowerUp: 0 for size and 1 for speed.
	/// </summary>
	public virtual void  PlayPowerDown(int index)
	{
		//Sound
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().PlayOneShot(powerDownSounds[index]);
	}
}
