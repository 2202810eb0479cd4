/*
 * Moves a player character left and right and keeps a spawned model under it, reading touch
 * regions on mobile, arrow keys, or the mouse, and clamping x between two bounds. Each frame it
 * publishes a movement word in the static movementTo ("back", "forward", "jump" or empty).
 * Powerups change the shared GUISettingss ball size and speed factors for a timed period, and
 * PlayBounce starts a squash of the model's "HONGO" child that Update plays out. The BallChecker
 * coroutine respawns a ball and takes a life whenever none is found. Start must run before Update,
 * because it creates the model, the child reference and the first ball.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Prefab for the visible model. Start instantiates it 5 units below this object, and from then
	/// on only its x follows this object.
	/// </summary>
	public GameObject   playerBlock;
	public GameObject   ball;
	public GameObject   bullet;
	/// <summary>
	/// Half-width of the playable area. innerLimit is this value minus half the model's x scale.
	/// </summary>
	public float        limit;
	public float        leftOffset;
	public float        rightOffset;
	public float        speed;
	/// <summary>
	/// 0 means no powerup. AddPowerup sets 1 for size and 2 for speed, and Update clears it when
	/// the time limit passes.
	/// </summary>
	public int          powerUp;
	public float        fireFrequency;
	/// <summary>
	/// Seconds a powerup lasts. It is compared against the elapsed time mod 60, so a value of 60 or
	/// more never expires.
	/// </summary>
	public float        powerupTimeLimit;
	public float        rotSpeed;
	public float        maxRotAngle;
	public float        tiltSpeed;
	public float        maxTiltAngle;
	public float        walkAnimationSpeed;
	public float        idleAnimationSpeed;
	public float        bounceAnimationSpeed;
	public float        bounceSpeed;
	public float        bounceLimit;
	public float        ballSpeedIncFactor;
	public float        maxBallSize;
	public float        sizeIncFactor;
    public float        fastRunPitch;
    public float        slowRunPitch;

	/// <summary>
	/// -1, 0 or 1. It is multiplied by speed and deltaTime to step posX.
	/// </summary>
	private int         direction;
	private GameObject  instanceOb;
	private GameObject[]balls;

	private float       innerSpeed;
	private float       innerLimit;
	private float       newSize;
	private float       oldSize;
	private bool        allowShoot;

	/// <summary>
	/// Seconds since AddPowerup stamped powerupOffsetTime.
	/// </summary>
	private float       powerupTimer;
	private float       powerupOffsetTime;

	/// <summary>
	/// Screen-space projection of the world origin. Its z supplies the depth when the mouse
	/// position is turned back into world space.
	/// </summary>
	private Vector3     screenSpace;
	private Quaternion  rotCorr = Quaternion.identity;
	private Quaternion  rotBase = Quaternion.identity;

	private Transform   fungus;
	/// <summary>
	/// Two-phase bounce state: isBounce is true while a bounce runs, and isBounceReturn marks the
	/// upward half.
	/// </summary>
	private bool        isBounce;
	private bool        isBounceReturn;
	private Vector3     fungusOrigPos;

	private float       idleTimer;
	private float       idleOffsetTime;
	/// <summary>
	/// Idle variant number. Random.Range(3, 5) on ints excludes the maximum, so it is 3 or 4.
	/// </summary>
	private int         rdn;

	[System.NonSerialized]
	public static string movementTo;

	/// <summary>
	/// speedChange is 2 while the ball speed still has to climb back to 1, and sizeChange is 1
	/// until Update applies the size powerup.
	/// </summary>
	private int			speedChange;
	private int			sizeChange;

	private GnomeAudioController soundPlayer;

    /// <summary>
    /// Working copy of x, stepped and clamped before being written back to the transform.
    /// </summary>
    private float       posX;

    [System.NonSerialized]
    public static Rect  leftRect;
    [System.NonSerialized]
    public static Rect  rightRect;
    [System.NonSerialized]
    public static Rect  centerRect;

	/// <summary>
	/// The order matters: the model must exist before the child lookup and SetupAnimations. The
	/// coroutine's first check also runs at once, so the first ball is created before it starts.
	/// </summary>
	public virtual void Start () 
	{
		movementTo = string.Empty;

		soundPlayer = (GnomeAudioController)GetComponent(typeof(GnomeAudioController));

		balls 			= new GameObject[3];

		rotCorr.eulerAngles 	= new Vector3(90,rotCorr.eulerAngles.y,rotCorr.eulerAngles.z);
		rotBase.eulerAngles 	= new Vector3(0,270,270);

		instanceOb 		= Instantiate(playerBlock, new Vector3(transform.position.x, transform.position.y - 5,0), Quaternion.identity);
		instanceOb.transform.eulerAngles 	= new Vector3(instanceOb.transform.eulerAngles.x,260,instanceOb.transform.eulerAngles.z);
		// Child transform that tilts and bounces. If no child of that name exists, later uses of
		// fungus throw.
		fungus 			= instanceOb.transform.Find("HONGO");
		fungusOrigPos 	= fungus.localPosition;

		screenSpace 	= Camera.main.WorldToScreenPoint(new Vector3(0,0,0));
		direction 		= 0;

		//1st ball
		balls[0] 		= Instantiate(ball, new Vector3(transform.position.x,transform.position.y+0.6f,0), Quaternion.identity);

		//powerup related stuff
		powerUp 		= 0;

		innerSpeed 		= speed;
		// Example: limit 5 and model scale x 2 give 4, so x stays within [-4 + leftOffset, 4 +
		// rightOffset].
		innerLimit 		= limit - instanceOb.transform.localScale.x * 0.5f;
		oldSize 		= instanceOb.transform.localScale.x;
		newSize 		= oldSize + 2;

		allowShoot 		= false;
		SetupAnimations();
		StartCoroutine(BallChecker());

		// Starts the idle clock, so the first random idle can play after about 3 seconds.
		idleOffsetTime  = Time.time;
	}

	/// <summary>
	/// Sets default wrap to Once, loops Walking and the main idle, and puts Boing on layer 1 so it
	/// blends over the base walk or idle instead of replacing it. It gives every state whose name
	/// contains "Idle" idleAnimationSpeed, then stops all clips so nothing plays until Update
	/// cross-fades. Each named clip must exist on the model.
	/// </summary>
	public virtual void SetupAnimations () 
	{
		instanceOb.GetComponent<Animation>().wrapMode 		= WrapMode.Once;
		instanceOb.GetComponent<Animation>()["Walking"].wrapMode 	= WrapMode.Loop;
		instanceOb.GetComponent<Animation>()["Idle 1 (principal)"].wrapMode 	= WrapMode.Loop;
		instanceOb.GetComponent<Animation>()["Boing"].layer 		= 1;
		foreach (AnimationState state in instanceOb.GetComponent<Animation>())
		{
			if (state.name.IndexOf("Idle") != -1 )
			{
				state.speed		= idleAnimationSpeed;
			}
		}
		instanceOb.GetComponent<Animation>()["Boing"].speed 		= bounceAnimationSpeed;
		instanceOb.GetComponent<Animation>()["Walking"].speed		= walkAnimationSpeed;
		instanceOb.GetComponent<Animation>().Stop();
	}

	/// <summary>
	/// Runs in this order: powerup expiry, speed recovery, bounce, then exactly one input mode
	/// (mobile, keys or mouse), and finally the model's x sync.
	/// </summary>
	public virtual void Update () 
	{
		if (powerUp > 0)
		{
			// Applies the size powerup once, on the first frame after AddPowerup(1).
			if (sizeChange == 1)
			{
				sizeChange = 0;
				GUISettingss.ballSizeFactor = maxBallSize;
			}

			powerupTimer 	= Time.time - powerupOffsetTime;

			// Example: with a limit of 10, the frame at about 10.02 seconds after pickup restores
			// the size factor and ends the powerup.
			if (powerupTimer % 60 > powerupTimeLimit)
			{
				GUISettingss.ballSizeFactor = 1;

				powerUp 	= 0;		
				allowShoot 	= false;
			}
		}

		// Runs only after the speed powerup has ended. Each frame adds Time.time times the factor,
		// and Time.time is total game seconds, so the step grows the longer the game has run. For
		// example, at 100 s with a factor of 0.001 it adds 0.1 per frame.
		if (speedChange == 2 && powerUp == 0)
		{	
			GUISettingss.ballSpeedFactor += Time.time * ballSpeedIncFactor;
			if (GUISettingss.ballSpeedFactor >= 1)
			{
				GUISettingss.ballSpeedFactor = 1;
				speedChange = 0;
			}
		}
		
		// Moves the child down at bounceSpeed to an absolute depth of -(bounceLimit × speed
		// factor), snaps it there, then moves it up to its original y. At a speed factor of 0.5
		// the dip is half as deep.
		if (isBounce)
		{
			instanceOb.GetComponent<Animation>().CrossFade("Boing");

			if (!isBounceReturn)
			{
				fungus.localPosition = new Vector3(fungus.localPosition.x,fungus.localPosition.y - Time.deltaTime * bounceSpeed ,fungus.localPosition.z);
				if (fungus.localPosition.y <= -(bounceLimit * GUISettingss.ballSpeedFactor))
				{
					isBounceReturn = true;
					fungus.localPosition = new Vector3(fungus.localPosition.x,-(bounceLimit * GUISettingss.ballSpeedFactor),fungus.localPosition.z);
				}
			}
			else
			{
				fungus.localPosition = new Vector3(fungus.localPosition.x,fungus.localPosition.y + Time.deltaTime * bounceSpeed ,fungus.localPosition.z);
				if (fungus.localPosition.y >= fungusOrigPos.y)
				{
					isBounceReturn = false;
					isBounce = false;
					fungus.localPosition = new Vector3(fungus.localPosition.x,fungusOrigPos.y,fungus.localPosition.z);
				}
			}
		}

		// Only a single touch moves the player. Zero or two or more touches fall through to the
		// idle branch.
		if (PlayIntroSound.mobile)
        {
            posX = transform.position.x;

            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                if (leftRect.Contains(touch.position))
                {
                    direction = -1;
                    instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x,instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime,instanceOb.transform.eulerAngles.z);
                    // Euler angles read back in 0–360. Subtracting 360 gives the negative
                    // equivalent, and the y > 180 check limits the clamp to angles that have
                    // wrapped. Example with maxRotAngle 30: y of 329 gives -31, which is ≤ -30, so
                    // y is set to -30 (read back later as 330).
                    if(instanceOb.transform.eulerAngles.y - 360  <= -maxRotAngle)
                    {
                        if (instanceOb.transform.eulerAngles.y > 180)
                            instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, -maxRotAngle, instanceOb.transform.eulerAngles.z);
                    }
                    // Tilts the child backward at tiltSpeed, with the same wrap-aware clamp at
                    // -maxTiltAngle.
                    fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
                    {
                        if (fungus.eulerAngles.x > 180)
                            fungus.eulerAngles    = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
                    }
                    movementTo = "back";
                    instanceOb.GetComponent<Animation>().CrossFade("Walking");
                    soundPlayer.PlayWalkSound(fastRunPitch);
                }
                if (rightRect.Contains(touch.position))
                {
                    direction = 1;
                    // Turning also decreases y here. The check below holds y at no less than
                    // maxRotAngle once it drops under it.
                    instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime, instanceOb.transform.eulerAngles.z);
                    if (instanceOb.transform.eulerAngles.y  < maxRotAngle)
                    {
                        instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, maxRotAngle,instanceOb.transform.eulerAngles.z);
                    }
                    fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
                    {
                        if (fungus.eulerAngles.x > 180)
                            fungus.eulerAngles    = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
                    }
                    instanceOb.GetComponent<Animation>().CrossFade("Walking");
                    soundPlayer.PlayWalkSound(fastRunPitch);
                    movementTo = "back";
                }
                if (centerRect.Contains(touch.position))
                {
                    // A jump alone: the gnome stops walking.
                    direction = 0;
                    instanceOb.GetComponent<Animation>().CrossFade("Idle 1 (principal)");
                    soundPlayer.StopSound();
                    movementTo = "jump";
                }
            }
            else
            {
                // Idle: plays the main idle unless variant 2, 3 or 4 is already playing. Every
                // time more than 3 seconds have passed on the idle clock, it restarts the clock
                // and plays variant 3 or 4.
                direction = 0;
                if (!instanceOb.GetComponent<Animation>().IsPlaying("Idle 2") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 3") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 4"))
                instanceOb.GetComponent<Animation>().CrossFade("Idle 1 (principal)");

                idleTimer = Time.time - idleOffsetTime;
                if (idleTimer % 60 >  3)
                {
                    idleOffsetTime = Time.time;
                    rdn = Random.Range(3, 5);
                    instanceOb.GetComponent<Animation>().CrossFade("Idle " + rdn.ToString());
                }

                soundPlayer.StopSound();
                // An x between 180 and 349 means the child is tilted back by more than 11 degrees,
                // so it eases forward and reports "forward". Within 11 degrees of zero it snaps
                // upright. Between 11 and 180 it only clears the word.
                if ((fungus.eulerAngles.x < 349) && (fungus.eulerAngles.x > 180))
                {
                    fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x + tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    movementTo = "forward";
                }
                else
                {
                    if (fungus.eulerAngles.x < 11 || fungus.eulerAngles.x >= 349)
                    {
                        fungus.eulerAngles  = new Vector3(0 , fungus.eulerAngles.y , fungus.eulerAngles.z);
                        movementTo = string.Empty;
                    }
                    else
                        movementTo = string.Empty;
                }
            }

            // Steps posX by direction and clamps it to the same bounds as innerLimit.
            posX += direction * Time.deltaTime * speed;
            if (posX > innerLimit + rightOffset)
                posX = innerLimit + rightOffset;
            if (posX < -innerLimit + leftOffset)
                posX = -innerLimit + leftOffset;

            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
        }

		// Keyboard mode. Left wins over right through the else-if. Pressing toward a bound the
		// player is already at falls into the idle branch.
		if (!GUISettingss.mouseControl && !PlayIntroSound.mobile)
		{
			posX = transform.position.x;
			
			if (Input.GetKey("left") && posX > -innerLimit + leftOffset)
			{
					direction = -1;
					instanceOb.transform.eulerAngles 	= new Vector3(instanceOb.transform.eulerAngles.x,instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime,instanceOb.transform.eulerAngles.z);
					if(instanceOb.transform.eulerAngles.y - 360  <= -maxRotAngle)
					{
						if (instanceOb.transform.eulerAngles.y > 180)
							instanceOb.transform.eulerAngles 	= new Vector3(instanceOb.transform.eulerAngles.x, -maxRotAngle, instanceOb.transform.eulerAngles.z);
					}
					fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
					if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
					{
						if (fungus.eulerAngles.x > 180)
							fungus.eulerAngles  = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
					}
					movementTo = "back";
					instanceOb.GetComponent<Animation>().CrossFade("Walking");
                    soundPlayer.PlayWalkSound(fastRunPitch);
			}
			else
			if (Input.GetKey("right") && posX < innerLimit + rightOffset)
			{
					direction = 1;
					instanceOb.transform.eulerAngles 	= new Vector3(instanceOb.transform.eulerAngles.x, instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime, instanceOb.transform.eulerAngles.z);
					if (instanceOb.transform.eulerAngles.y  < maxRotAngle)
					{
						instanceOb.transform.eulerAngles 	= new Vector3(instanceOb.transform.eulerAngles.x, maxRotAngle,instanceOb.transform.eulerAngles.z);
					}
					fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
					if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
					{
						if (fungus.eulerAngles.x > 180)
							fungus.eulerAngles  = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
					}
					instanceOb.GetComponent<Animation>().CrossFade("Walking");
                    soundPlayer.PlayWalkSound(fastRunPitch);
					movementTo = "back";
			}
			else
			{
				direction = 0;
				if (!instanceOb.GetComponent<Animation>().IsPlaying("Idle 2") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 3") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 4"))
					instanceOb.GetComponent<Animation>().CrossFade("Idle 1 (principal)");
			
				idleTimer = Time.time - idleOffsetTime;
				if (idleTimer % 60 >  3)
				{
				    idleOffsetTime = Time.time;
				    rdn = Random.Range(3, 5);
				    instanceOb.GetComponent<Animation>().CrossFade("Idle " + rdn.ToString());
				}
				
				soundPlayer.StopSound();
				if ((fungus.eulerAngles.x < 349) && (fungus.eulerAngles.x > 180))
				{
					fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x + tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
					movementTo = "forward";
				}
				else
				{
					if (fungus.eulerAngles.x < 11 || fungus.eulerAngles.x >= 349)
					{
						fungus.eulerAngles  = new Vector3(0 , fungus.eulerAngles.y , fungus.eulerAngles.z);
						movementTo = string.Empty;
					}
					else
						movementTo = string.Empty;
				}
			}
			
			posX += direction * Time.deltaTime * speed;
			if (posX > innerLimit + rightOffset)
				posX = innerLimit + rightOffset;
			if (posX < -innerLimit + leftOffset)
				posX = -innerLimit + leftOffset;
			
			transform.position = new Vector3(posX, transform.position.y, transform.position.z);

			// GetKeyDown is true only on the press frame. Being set after the movement block, it
			// overrides that frame's "back" or "forward".
			if (Input.GetKeyDown("space"))
				movementTo = "jump";
		}

		if (GUISettingss.mouseControl && !PlayIntroSound.mobile)
		{
            // Projects the mouse to world space at the origin's depth. posDif is how far the
            // cursor is from the player in x.
            Vector3 screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
            float posDif = screenPoint.x - transform.position.x;
            
            if (Mathf.Abs(posDif) > 0.05f)
            {
                // Lerp clamps t to [0,1]: a cursor 1 or more units away moves the player at full
                // speed, and 0.5 units away moves it at half speed.
                float velocity = Mathf.Lerp(0,Time.deltaTime * speed,Mathf.Abs(posDif));
                transform.position = new Vector3(transform.position.x + (velocity * Mathf.Sign(posDif)),transform.position.y ,transform.position.z);
                if (transform.position.x > innerLimit + rightOffset)
                    transform.position = new Vector3(innerLimit + rightOffset,transform.position.y,transform.position.z);

                if (transform.position.x < -innerLimit + leftOffset)
                    transform.position = new Vector3(-innerLimit + leftOffset,transform.position.y,transform.position.z);

                if (transform.position.x > -innerLimit + leftOffset && transform.position.x < innerLimit + rightOffset)
                {
                    // This local shadows the field. Its sign depends on which way the model faces
                    // (y ≥ 180), so the walk clip plays backward when the motion runs against the
                    // facing.
                    int direction = 0;
                    if (posDif > 0)
                                    direction = instanceOb.transform.eulerAngles.y >=180 ? -1 : 1;
                                else
                                    direction = instanceOb.transform.eulerAngles.y >=180 ? 1 : -1;

                    instanceOb.GetComponent<Animation>()["Walking"].speed = Mathf.Lerp(0,walkAnimationSpeed,Mathf.Abs(posDif)) * direction;
                    instanceOb.GetComponent<Animation>().CrossFade("Walking");
                    // The walk pitch rises from 1 toward fastRunPitch as the distance nears 1
                    // unit.
                    soundPlayer.PlayWalkSound(Mathf.Lerp(1,fastRunPitch,Mathf.Abs(posDif)));
                }
                else
                        soundPlayer.StopSound();

            }
            else
                soundPlayer.StopSound();
            // Turning and tilting happen only when the cursor is more than 1 unit away, and then
            // at twice the keyboard turn rate.
            if (posDif < -0.05f && transform.position.x > -innerLimit + leftOffset)
            {
								if (Mathf.Abs(posDif) > 1)
								{
									
                    	instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x,instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime * 2,instanceOb.transform.eulerAngles.z);
                    	if(instanceOb.transform.eulerAngles.y - 360  <= -maxRotAngle)
                    	{
                        	if (instanceOb.transform.eulerAngles.y > 180)
                            	instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, -maxRotAngle, instanceOb.transform.eulerAngles.z);
                    	}
                    	fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    	if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
                    	{
                        	if (fungus.eulerAngles.x > 180)
                            	fungus.eulerAngles  = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
                    	}
							movementTo = "back";
								}
            }
            else
            if (posDif > 0.05f && transform.position.x < innerLimit + rightOffset)
            {
								if (Mathf.Abs(posDif) > 1)
								{
                    	instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, instanceOb.transform.eulerAngles.y  - rotSpeed * Time.deltaTime * 2, instanceOb.transform.eulerAngles.z);
                    	if (instanceOb.transform.eulerAngles.y  < maxRotAngle)
                    	{
                        	instanceOb.transform.eulerAngles    = new Vector3(instanceOb.transform.eulerAngles.x, maxRotAngle,instanceOb.transform.eulerAngles.z);
                    	}
                    	fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x - tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    	if(fungus.eulerAngles.x - 360  <= -maxTiltAngle)
                    	{
                        	if (fungus.eulerAngles.x > 180)
                            	fungus.eulerAngles  = new Vector3(-maxTiltAngle, fungus.eulerAngles.y, fungus.eulerAngles.z);
                    	}
                    	movementTo = "back";
								}
            }
            else
            {
                // Reached when the cursor is within 0.05 units or the player sits at a bound in
                // the cursor's direction.
                if (!instanceOb.GetComponent<Animation>().IsPlaying("Idle 2") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 3") && !instanceOb.GetComponent<Animation>().IsPlaying("Idle 4"))
				    instanceOb.GetComponent<Animation>().CrossFade("Idle 1 (principal)");

				        idleTimer = Time.time - idleOffsetTime;
				        if (idleTimer % 60 >  3)
				        {
				            idleOffsetTime = Time.time;
				            rdn = Random.Range(3, 5);
				            instanceOb.GetComponent<Animation>().CrossFade("Idle " + rdn.ToString());
				        }


                if ((fungus.eulerAngles.x < 349) && (fungus.eulerAngles.x > 180))
                {
                    fungus.eulerAngles  = new Vector3(fungus.eulerAngles.x + tiltSpeed * Time.deltaTime , fungus.eulerAngles.y , fungus.eulerAngles.z);
                    movementTo = "forward";
                }
                else
                {
                    if (fungus.eulerAngles.x < 11 || fungus.eulerAngles.x >= 349)
                    {
                        fungus.eulerAngles  = new Vector3(0 , fungus.eulerAngles.y , fungus.eulerAngles.z);
                        movementTo = string.Empty;
                    }
                    else
                        movementTo = string.Empty;
                }
            }

            // A left click jumps, overriding that frame's movement word.
            if (Input.GetKeyDown(KeyCode.Mouse0))
                movementTo = "jump";

		}

		// Copies only x to the model. Its own y offset and z stay as they are.
		instanceOb.transform.position   = new Vector3(transform.position.x,instanceOb.transform.position.y , instanceOb.transform.position.z );
		
	}

	/// <summary>
	/// Must be run with StartCoroutine. It destroys one "Ball(Clone)" per frame while more than one
	/// object is tagged "Ball", then restores both ball factors and clears all powerup flags.
	/// </summary>
	public virtual IEnumerator ResetToOneBall() 
	{
		while (GameObject.FindGameObjectsWithTag("Ball").Length > 1)
		{
			Destroy(GameObject.Find("Ball(Clone)"));
			yield return null;
		}

		GUISettingss.ballSpeedFactor = 1;
		GUISettingss.ballSizeFactor = 1;

		powerUp 	= 0;
		speedChange = 0;
		sizeChange 	= 0;
		yield return null;
	}

	/// <summary>
	/// Checks every 1.5 seconds. When no "Ball(Clone)" is found it takes a life. If lives remain,
	/// it sets isStarting, spawns a ball at the player's x, at y 0 and 0.5 ahead in z, and cancels
	/// any active powerup. Once lives reach zero or below, the loop breaks and the checks stop for
	/// good.
	/// </summary>
	public virtual IEnumerator BallChecker() 
	{
		while (true)
		{

		if (GameObject.Find("Ball(Clone)") == null)
		{
			GUISettingss.lives--;
			if (GUISettingss.lives > 0)
			{
				GUISettingss.isStarting = true;
				balls[0] 		= Instantiate(ball, new Vector3(transform.position.x,0,transform.position.z + .5f), Quaternion.identity);
				if (powerUp > 0) 
				{
					GUISettingss.ballSpeedFactor = 1;
					GUISettingss.ballSizeFactor = 1;
				
					powerUp 	= 0;
					speedChange	= 0;
					sizeChange	= 0;
				}
			}
			else
			{
				break;
			}
		}
		yield return new WaitForSeconds(1.5f);
		}
	}

	/// <summary>
	/// Type 1 leaves the size change for Update to apply. Type 2 halves the ball speed at once and
	/// marks it for recovery after expiry. Any other value only sets powerUp. Each call restarts
	/// the powerup timer.
	/// </summary>
	public virtual void AddPowerup(int powerupType) 
	{
		powerUp = powerupType;
		if (powerUp == 1)
			sizeChange = 1;
		else if (powerUp == 2)
		{
			GUISettingss.ballSpeedFactor = 0.5f;
			speedChange = 2;
		}
        powerupOffsetTime = Time.time;
	}
	/// <summary>
	/// Update moves the child. Calling it mid-bounce keeps the current phase and does not restart
	/// the dip.
	/// </summary>
	public virtual void PlayBounce() 
	{
		isBounce = true;
		instanceOb.GetComponent<Animation>().CrossFade("Boing");
	}
}
