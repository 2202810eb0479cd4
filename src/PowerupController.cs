/*
 * Spins a pickup and drops it five units per second, destroying it once it falls below
 * -GUISettingss.verLimit; when it touches an object whose name contains "HONGO", its powerupType
 * goes to the Player object's PlayerController.AddPowerup and the pickup is removed.
 */
using UnityEngine;

[System.Serializable]
public class PowerupController : MonoBehaviour {
	public int powerupType;
	
	public virtual void Update () {
		transform.Rotate(Vector3.right * Time.deltaTime * 500);
		
		var newY = transform.position.y - (Time.deltaTime * 5);
		transform.position = new Vector3(transform.position.x, newY, transform.position.z);
		
		//remove the powerup outside the boundaries
		if(transform.position.y < -GUISettingss.verLimit) {
			Destroy(gameObject);
		}
	}
	
	public virtual void OnTriggerEnter (Collider other) {
		if(other.gameObject.name.IndexOf("HONGO") != -1) {
			//find the player
			var player = (PlayerController) GameObject.Find("Player").GetComponent(typeof(PlayerController));
			player.AddPowerup(powerupType);
			
			Destroy(gameObject);
		}
	}
}
