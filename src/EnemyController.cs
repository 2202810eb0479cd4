using UnityEngine;

/// <summary>
/// Moves a spider along platforms: it turns at walls and edges, jumps short gaps, falls between
/// levels and climbs up at the level ends.
/// </summary>
[System.Serializable]
public class EnemyController : MonoBehaviour
{
	public int score = 200;							// the score added to the total when enemy color is changed.
	public Vector3 direction;						// the direction in which the enemy is moving. 
	public float speed;								// the speed at which the enemy moves.
	public float bellowRayLength = 1f;				// ray length used to check if there is a floor to walk on.
	public float frontRayLength = 2f;				// ray length used to check if there is an obstacle in front.
	public float jumpFactor = 0.5f;					// multiplier for jumping 
	public float maxJumpHeight = 3f;				// Most he enemy can jump upwards to overcome obstacle
	public bool isMoving = false;					// determines if the spider is moving
	public float rotSpeed = 1f;						// Controls the speed in which the spider rotates.
	public float idleAnimationSpeed = 1f;			// Idle animation speed
	public float jumpAnimationSpeed = 1f;			// falling/jumping animation speed
	public float walkAnimationSpeed = 1f;			// walking animation speed
	public bool isStuck = false;					// used to know when an enemy gets stuck mid-air.
	public float idleWaitTime = 1f;					// How much time will the enemy wait before moving once he get's grounded
	public float walkPitch = 1f;					// The audio speed for the enemies
	public bool isActive = false;					// Used to spawn players when ball is near the area.
	private bool isJumping = false;					// determines if the spider is jumping.
	private Vector3 originDirection;
	private bool isRotating = false;				// used to know if the enemy is rotating or not.
	private bool isLeft = false;					// determines if he was rotating to the left or the right.
	private float idleTimer;						// used to check how much time until next idle animation is played.
	private float idleOffsetTime;					// used to know how much time elapsed since the last idle animation.
	private float changeDirTime;					// used to know how much time has elapsed since the change direction event.
	private float currHeight;						// the height at which the spider's jump started. This is used to see if the enemy jumps too high.
	private float fallSpeed;						// controls the speed at which the enemy falls.
	private bool isFalling;							// used to determine if the enemy has fallen off a platform and needs to fall back up to the ground.
	private bool isClimbing;						// used to know if the enemy is climbing to the next level
	private bool isEndLevel;						// flag the enemy to continue climbing movement.
	private bool isReadyToClimb;					// flags for the enemy to climb quickly.
	private EnemyAudioController soundPlayer;                 // player enemy sounds

	public void Start ()
	{
		soundPlayer = GetComponent(typeof(EnemyAudioController)) as EnemyAudioController;
		// Keeps a copy of the starting direction so ResetEnemy can restore it.
		originDirection = Vector3.zero + direction;
	
		SetupAnimations();
		ResetEnemy();
	}
	
	// Animation settings.
	public void SetupAnimations(){
		// Anything not set below plays once; walking loops and the jump runs on layer 1, above the
		// other clips.
		GetComponent<Animation>().wrapMode = WrapMode.Once;
		GetComponent<Animation>()["Walking"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["Jump"].layer = 1;
		foreach (AnimationState _state in GetComponent<Animation>()) {
			if(_state.name.IndexOf("Idle") != -1) {
				_state.speed = idleAnimationSpeed;
			}
		}
		
		GetComponent<Animation>()["Jump"].speed = jumpAnimationSpeed;
		GetComponent<Animation>()["Walking"].speed = walkAnimationSpeed;
		
		// Nothing plays until ResetEnemy starts the walk.
		GetComponent<Animation>().Stop();
	}
	
	/// <summary>
	/// Puts the enemy back in its starting state; it begins falling until it finds a floor.
	/// </summary>
	public void ResetEnemy(){
		// The fall starts at walking speed and grows by 10 units per second each second.
		fallSpeed = speed;
		transform.rotation = Quaternion.identity; // We start the enemy's axis.
		direction = originDirection;
		isMoving = true;
		isRotating = true;
		isLeft = false;
		isStuck = false;
		isEndLevel = false;
		isClimbing = false;
		isReadyToClimb = false;
		isFalling = true;
		
		GetComponent<Animation>().CrossFade("Walking");
		soundPlayer.PlayWalkSound(walkPitch);
		
		// Idle timing is measured from this moment.
		idleOffsetTime = Time.time;
		changeDirTime = 0;
		// The jump height limit is measured from this height until a jump starts.
		currHeight = transform.position.y;
		
		isActive = true;
	}

	// Update is called once per frame
	public void Update () {
		if((isActive)&&(isMoving)){
			//	Enemy is falling. 
			if(isFalling){
				// Did the Enemy land safely?
				if(transform.position.y < -24.5){
					Vector3 _landPos = transform.position;
					_landPos.y = -24.5f;
					transform.position = _landPos;
					isFalling = false;
					GetComponent<Animation>().CrossFade("Walking");
					soundPlayer.PlayWalkSound(walkPitch);
				}
				// The fall continues only while no floor lies within bellowRayLength below.
				if((!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength))&&(isFalling)){ // Enemy is still falling
					Vector3 _fallPos = transform.position;
					_fallPos.y = _fallPos.y - Time.deltaTime*fallSpeed;
					transform.position = _fallPos;
					fallSpeed = fallSpeed + Time.deltaTime*10;
					// The jump clip is cut halfway through so a long fall does not keep replaying
					// it.
					if(GetComponent<Animation>()["Jump"].time >= GetComponent<Animation>()["Jump"].length*0.5){ 
						GetComponent<Animation>().Stop();
					}
				} else if(transform.position.y <= 0){ // Enemy.. is about to crush, don't move.
					// Above a floor at or below y = 0 the enemy waits and plays a random idle
					// clip, Idle 1 to Idle 3, every idleWaitTime seconds.
					var _time = Time.time - idleOffsetTime;
					
					// The %60 keeps the elapsed time below one minute, so waits longer than 60
					// seconds never fire.
					if(_time%60 > idleWaitTime){ 
						idleOffsetTime = Time.time;
						var _idle = Random.Range (1, 4);
	
						GetComponent<Animation>().CrossFade("Idle "+_idle);
					}
				} else{ // Enemy has safely landed.
					// A floor was found above y = 0; the enemy keeps sinking until the floor ray
					// misses or the ground is reached.
					Vector3 _dropPos = transform.position;
					_dropPos.y = _dropPos.y - Time.deltaTime*fallSpeed;
					transform.position = _dropPos;
					fallSpeed = fallSpeed + Time.deltaTime*10;
				}
			}else if(isStuck){
				
			}else{	
				//	Enemy is not falling. 
				//	using if's for easy reading.
				
				//	Checks for the front of the enemy to see if he has collided with an obstacle 
				if(Physics.Raycast(transform.position, direction, frontRayLength)){
					// Hitting an obstacle reverses both the direction and the way it turns.
					direction = -direction;
					isRotating = true;
					isLeft = !isLeft;
					
				}
				
				//	Cast a ray bellow to see if he has a floor to walk on.
				if(!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength)){ // there isn't a floor to walk on!!
					// With no floor underneath, the jump state is entered and the jump sound and
					// clip start.
					isJumping = true;
					soundPlayer.PlayFallSound();
					GetComponent<Animation>().CrossFade("Jump");
				}
				
				// Rotation of the enemy
				if(isRotating){
					// A left turn ends facing 270 degrees and a right turn ends facing 90 degrees.
					if(isLeft){
						Vector3 _angles = transform.eulerAngles;
						_angles.y = _angles.y + Time.deltaTime * rotSpeed;
						transform.eulerAngles = _angles;
						if(transform.eulerAngles.y >= 270){
							isRotating = false;
							Vector3 _endAngles = transform.eulerAngles;
							_endAngles.y = 270;
							transform.eulerAngles = _endAngles;
						}
					}else{
						Vector3 _angles = transform.eulerAngles;
						_angles.y = _angles.y - Time.deltaTime * rotSpeed;
						transform.eulerAngles = _angles;
						if(transform.eulerAngles.y <= 90){
							isRotating = false;
							Vector3 _endAngles = transform.eulerAngles;
							_endAngles.y = 90;
							transform.eulerAngles = _endAngles;
						}
	
					}
				}
				else{
					if(isJumping){
						
						// The gap check reaches four times farther down, one unit ahead of the
						// enemy.
						if(!Physics.Raycast(transform.position+direction, -Vector3.up, bellowRayLength*4)){ // if the enemy is about to walk off the ledge. Jump!
							transform.position = transform.position + (direction + Vector3.up *jumpFactor) * Time.deltaTime * speed;
							// If no floor is found below, or four units ahead or behind, the enemy
							// is marked stuck and stops being updated.
							if(!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength*20) && !Physics.Raycast(transform.position+direction*4, -Vector3.up, bellowRayLength*20) && !Physics.Raycast(transform.position-direction*4, -Vector3.up, bellowRayLength*20)){
								Vector3 _stuckPos = transform.position;
								// z = -10 moves it off the level plane, away from the level
								// colliders.
								_stuckPos.z = -10; // this is used to stop the colliders from the last level (ending the last level halfway);
								transform.position = _stuckPos;
								isStuck = true;
								GetComponent<Animation>().Stop();
								soundPlayer.PlayFallSound();
								GetComponent<Animation>().CrossFade("Jump");
							}
						}else if((transform.position.y - currHeight) > maxJumpHeight){ // Enemy is to high... lower it's height
							transform.position = transform.position + (direction - Vector3.up *jumpFactor) * Time.deltaTime * speed;
							isJumping = Physics.Raycast(transform.position, -Vector3.up, bellowRayLength);
							if(!isJumping){
								GetComponent<Animation>().CrossFade("Walking");
								soundPlayer.PlayWalkSound(walkPitch);
							}
								
						}else{ // Enemy can jump without any concern!
							transform.position = transform.position + (direction + Vector3.up *jumpFactor) * Time.deltaTime * speed;
							if(!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength*20) && !Physics.Raycast(transform.position+direction*4, -Vector3.up, bellowRayLength*20) && !Physics.Raycast(transform.position-direction*4, -Vector3.up, bellowRayLength*20)){
								Vector3 _stuckPos = transform.position;
								_stuckPos.z = -10; // this is used to stop the colliders from the last level (ending the last level halfway);
								transform.position = _stuckPos;
								isStuck = true;
								GetComponent<Animation>().Stop();
								soundPlayer.PlayFallSound();
								GetComponent<Animation>().CrossFade("Jump");
							}
						}
					}else{
						// Walking needs a floor one unit ahead.
						if((Physics.Raycast(transform.position+direction, -Vector3.up, bellowRayLength))){ // There is a floor to walk on!
							transform.position = transform.position + direction*Time.deltaTime*speed;
						} else if(Physics.Raycast(transform.position+direction*4, -Vector3.up, bellowRayLength) && Physics.Raycast(transform.position-direction, -Vector3.up, bellowRayLength)){ // platform is too close! jump to catch on.
							isJumping = true;
							currHeight = transform.position.y;
							soundPlayer.PlayFallSound();
							GetComponent<Animation>().CrossFade("Jump");
						} else{ // there is no floor to walk on. *(he WILL fall off the edge!)
							direction = -direction;
							isRotating = true;
							isLeft = !isLeft;
							// A second turn within 1.2 seconds marks the enemy stuck instead of
							// letting it turn back and forth.
							if(((Time.time - changeDirTime)%60) < 1.2){ // This stops the changedirection from happening consecutively 
																		// (is the only way It works, otherwise it has too many issues)
								isStuck = true;
							}else{
								changeDirTime = Time.time;
							}
						}
					}
				}
				// Enemy is at the end of the level (Movement to next level)
				if(!isEndLevel){
				// if the enemy's position (position in general) is around the far end of the level (15 units), then they can't move to your direction.
				if(!isReadyToClimb){
					// Once |x| reaches 14.5 the enemy is allowed to climb to the next level.
					if(Mathf.Abs(transform.position.x) >= 14.5f){
						isReadyToClimb = true;
					}
				}
				
					// Only level ends at x = ±14.5 decide whether the enemy climbs or turns back.
					if(transform.position.x < 0){ // E is on the left side
						if(direction.x >= 0){ // E is free to move
							if(transform.position.x >= 14.5){
								direction = -direction;
								isRotating = true;
								isLeft = !isLeft;
							}
						}else{ // E is moving to the left
							if(transform.position.x <= -14.5){
								if(isReadyToClimb){
									isClimbing = true;
									isRotating = true;
									isLeft = false;
								}else{
									direction = -direction;
									isRotating = true;
									isLeft = !isLeft;
								}
							}
						}
					}else{ // E is on the right side
						if(direction.x <= 0){ // E is free to move
							if(transform.position.x <= -14.5){
								direction = -direction;
								isRotating = true;
								isLeft = !isLeft;
							}
						}else{ // E is moving to the right
							if(transform.position.x >= 14.5){
								if(isReadyToClimb){
									isClimbing = true;
									isRotating = true;
									isLeft = true;
								}else{
									direction = -direction;
									isRotating = true;
									isLeft = !isLeft;
								}
							}
						}
					}
				}
				
				//Rotation to turn around and other things..
				if(isRotating){
					// Climbing tilts the enemy from 0 down through 360 until its x angle passes 270,
					// then points it straight up and ends level checks.
					if(isClimbing){
						Vector3 _climbAngles = transform.eulerAngles;
						_climbAngles.x = _climbAngles.x - Time.deltaTime * rotSpeed*0.55f;
						transform.eulerAngles = _climbAngles;
						if((_climbAngles.x + 360) % 360 <= 270){
							Vector3 _climbEnd = transform.eulerAngles;
							_climbEnd.x = 270;
							transform.eulerAngles = _climbEnd;
							
							direction = new Vector3(0,1,0);
							isEndLevel = true;
							isClimbing = false;
							isRotating = false;
						}
					}else if(isLeft){
						Vector3 _turnAngles = transform.eulerAngles;
						_turnAngles.y = _turnAngles.y + Time.deltaTime * rotSpeed;
						transform.eulerAngles = _turnAngles;
						if(transform.eulerAngles.y >= 270){
							isRotating = false;
							Vector3 _turnEnd = transform.eulerAngles;
							_turnEnd.y = 270;
							transform.eulerAngles = _turnEnd;
						}
					}else{
						Vector3 _turnAngles = transform.eulerAngles;
						_turnAngles.y = _turnAngles.y - Time.deltaTime * rotSpeed;
						transform.eulerAngles = _turnAngles;
						if(transform.eulerAngles.y <= 90){
							isRotating = false;
							Vector3 _turnEnd = transform.eulerAngles;
							_turnEnd.y = 90;
							transform.eulerAngles = _turnEnd;
						}
	
					}
				}
				// Moves the enemy along its facing each frame at three times its speed, on top of
				// the moves above.
				transform.position = transform.position + transform.forward * Time.deltaTime * speed*3;
				Vector3 _fixPos = transform.position;
				// z is forced back to 0 every frame so the enemy stays on the level plane.
				_fixPos.z = 0; // Used to fix collider problem (sinking)
				transform.position = _fixPos;
				// At y >= 30 the enemy stops updating for good.
				if(transform.position.y >= 30){ // Rough estimate.. anything to optimize comps. 
					isMoving = false;
					isActive = false;
				}
			
				// The walk clip and sound are requested every frame; PlayWalkSound only restarts
				// them after a change.
				GetComponent<Animation>().CrossFade("Walking");
				soundPlayer.PlayWalkSound(walkPitch);
		}
		}
	}
}
