/*
 * Breaks a power-up block by firing its Detonator and moving the block to y = -5000 instead of
 * destroying it, then spawning the powerup prefab.
 */
using UnityEngine;

[System.Serializable]
public class BlockPController : MonoBehaviour
{
	public GameObject powerup;
	public int score = 150;
	public bool isFrog = false;

	public void Explode(){
		if(isFrog){
		
			Vector3 _loc = transform.position;
			// The spawn point is taken before the block is moved away, so the ball appears three
			// units below the block's old spot.
			_loc.y -= 3;
		
			Detonator det = gameObject.GetComponent(typeof(Detonator)) as Detonator;
			det.Explode();
			
			float _yPos = -5000;
			Vector3 _pos = transform.position;
			_pos.y = _yPos;
			transform.position = _pos;
			
			// A new ball is spawned only while fewer Ball-tagged objects exist than
			// GUISettingss.maxNumberOfBalls.
			if(GameObject.FindGameObjectsWithTag("Ball").Length < GUISettingss.maxNumberOfBalls){
			GameObject powBall = Instantiate(powerup, _loc, Quaternion.identity);
			BallController _ctrl = powBall.GetComponent(typeof(BallController)) as BallController;
			_ctrl.direction = new Vector3(0,-1,0);
			}
		}else{
			Instantiate(powerup, transform.position, Quaternion.identity);
			
			Detonator det = gameObject.GetComponent(typeof(Detonator)) as Detonator;
			det.Explode();
			
			float _yPos = -5000;
			Vector3 _pos = transform.position;
			_pos.y = _yPos;
			transform.position = _pos;
		
		}
	}
}
