/*
 * Drives the frog ball each frame, grows it through stage models on a timer, and turns collisions
 * into new travel directions. While GUISettingss.isStarting is true, Update parks the ball on the
 * HONGO object, aims it at the spider and resets any growth. Once released, it moves along
 * direction, scaled by speed, the shared power-up factors and the level. It swaps models and plays
 * sounds when those factors change. OnCollisionEnter bounces off HONGO, walls and blocks and
 * damages blocks. Hitting the spider switches to the end stage, where Update spins the ball and
 * then asks LevelController to prepare the next level.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class BallController : MonoBehaviour
{
	/// <summary>
	/// Travel vector kept in the XY plane; most bounce paths renormalise it and then clamp its
	/// angle.
	/// </summary>
	public Vector3 direction;
	/// <summary>
	/// Growth models in order; stages[0] is shown at start and changeFrog steps through the rest.
	/// </summary>
	public GameObject[] stages;
	public GameObject bigOne;
	public GameObject endStage;
	public float speed;
	/// <summary>
	/// Multiplied by GUISettingss.level and added to the speed factor, so later levels move faster.
	/// </summary>
	public float SpeedIncPerLevel;
	public float rotSpeed;
	public float changeTime;
	/// <summary>
	/// Set while a collision is handled and cleared at its end; Update skips movement while it is
	/// true.
	/// </summary>
	private bool isColliding = false;
	private float timer;
	private float offsetTime;
	private GameObject currFrog;
	/// <summary>
	/// Index of the next stage to load; 1 right after stage 0 is shown.
	/// </summary>
	private int currFrogN;
	private BallAudioController soundPlayer;
	private int powerUpChange;
	/// <summary>
	/// Remember which power-ups are active, so each rise or fall of a shared factor plays its sound
	/// and swaps the model only once.
	/// </summary>
	private bool isSizePowerup = false;
	private bool isSpeedPowerup = false;
	private float originSpeedFactor = 1;
	private float originSizeFactor = 1;
	private bool isEndStage = false;
	private float endLevelTimer;
	private float endLevelOffsetTime;
	/// <summary>
	/// Whether the release sound has played since the last reset to the starting pose.
	/// </summary>
	private bool isRelased;
	private GameObject spider;
	/// <summary>
	/// Random spin axis, replaced after every handled collision.
	/// </summary>
	private Vector3 rotationVect;
	
	public virtual void  Awake()
	{
		gameObject.tag = "Ball";
	}
	
	public virtual void  Start()
	{
		// Base speed 30 plus 5 per selected level, so selectionLevel 2 gives 40.
		speed = 30 + GUISettingss.selectionLevel * 5;
		isEndStage = false;
		isRelased = false;
		soundPlayer = GetComponent<BallAudioController>();
		spider = GameObject.Find("Spider(Clone)");
		offsetTime = Time.time;
		// With no stages, currFrog stays null and changeFrog exits at once, because 0 < 0 is
		// false.
		if (stages.Length > 0)
		{
			currFrogN = 1;
			currFrog = Instantiate(stages[0], transform.position, transform.rotation);
			currFrog.transform.parent = transform;
			currFrog.transform.localPosition = new Vector3(0, -1.8f, 0);
			Quaternion rot = currFrog.transform.localRotation;
			Vector3 euler = rot.eulerAngles;
			euler.y = 260;
			rot.eulerAngles = euler;
			currFrog.transform.localRotation = rot;
		}
		StartCoroutine("changeFrog");
	}
	
	/// <summary>
	/// Every changeTime seconds, loads the next stage unless the ball is parked or big; the counter
	/// does not move meanwhile, and the loop ends once currFrogN reaches stages.Length.
	/// </summary>
	public virtual IEnumerator changeFrog()
	{
		while (currFrogN < stages.Length)
		{
			if (GUISettingss.isStarting == false && isSizePowerup == false)
			{
				LoadFrog(stages[currFrogN]);
				currFrogN++;
			}
			yield return new WaitForSeconds(changeTime);
		}
	}
	
	public virtual void  LoadFrog(GameObject nFrog)
	{
		Destroy(currFrog);
		currFrog = Instantiate(nFrog, transform.position, transform.rotation);
		currFrog.transform.parent = transform;
		currFrog.transform.localPosition = new Vector3(0, -1.8f, 0);
		Quaternion rot = currFrog.transform.localRotation;
		Vector3 euler = rot.eulerAngles;
		euler.y = 180;
		rot.eulerAngles = euler;
		currFrog.transform.localRotation = rot;
	}
	
	public virtual void  SwitchToEndStage()
	{
		// Pushes the counter past the stage count (for fewer than 100 stages), so the growth loop
		// stops swapping the model.
		currFrogN = 100;
		isEndStage = true;
		Destroy(currFrog);
		Vector3 pPos = Camera.main.WorldToScreenPoint(transform.position);
		GameObject.Find("GUI").GetComponent<GameGUI>().SetChomp(new Vector2(pPos.x, pPos.y));
		currFrog = Instantiate(endStage, transform.position, transform.rotation);
		soundPlayer.PlayChomp();
		currFrog.transform.parent = transform;
		currFrog.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
		currFrog.transform.localPosition = new Vector3(0, -1.8f, 0);
		Quaternion rot = currFrog.transform.localRotation;
		Vector3 euler = rot.eulerAngles;
		euler.y = 180;
		rot.eulerAngles = euler;
		currFrog.transform.localRotation = rot;
	}
	
	public virtual void  Update()
	{
		if (isColliding == false)
		{
			if (GUISettingss.isStarting)
			{
				// A grown ball is rebuilt as stage 0 with every flag cleared, and the growth timer
				// restarts in place of the one still running.
				if (currFrogN > 1)
				{
					Destroy(currFrog);
					currFrogN = 1;
					isEndStage = false;
					isRelased = false;
					isSizePowerup = false;
					isSpeedPowerup = false;
					currFrog = Instantiate(stages[0], transform.position, transform.rotation);
					currFrog.transform.parent = transform;
					currFrog.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
					currFrog.transform.localPosition = new Vector3(0, -1.8f, 0);
					Quaternion rot = currFrog.transform.localRotation;
					Vector3 euler = rot.eulerAngles;
					euler.y = 260;
					rot.eulerAngles = euler;
					currFrog.transform.localRotation = rot;
					StopCoroutine("changeFrog");
					StartCoroutine("changeFrog");
				}
				// Re-aims at the spider every parked frame, using the spider found in Start.
				direction = (spider.transform.position - transform.position).normalized;
				GameObject honguito = GameObject.Find("HONGO");
				// Parented to HONGO so the parked ball follows it at a fixed local offset.
				transform.parent = honguito.transform;
				transform.localPosition = new Vector3(0, 5.65f, 0);
				transform.rotation = honguito.transform.rotation;
				if (isEndStage == false)
				{
					// Parked size is 1/1.5, about 0.667; the release branch raises it back to 1.
					GUISettingss.ballSizeFactor = 1.0f / 1.5f;
					transform.localScale = new Vector3(GUISettingss.ballSizeFactor, GUISettingss.ballSizeFactor, GUISettingss.ballSizeFactor);
				}
			}
			else
			{
				if (isRelased == false)
				{
					isRelased = true;
					soundPlayer.PlayPowerUp(0);
				}
				if (GUISettingss.ballSizeFactor < 1)
				{
					GUISettingss.ballSizeFactor = 1;
				}
				transform.parent = null;
				// A factor above 1 starts a power-up and a factor back at exactly 1 ends it; the
				// flags make each transition fire once.
				if (GUISettingss.ballSpeedFactor > 1 && isSpeedPowerup == false)
				{
					isSpeedPowerup = true;
					soundPlayer.PlayPowerUp(1);
				}
				if (GUISettingss.ballSizeFactor > 1 && isSizePowerup == false)
				{
					isSizePowerup = true;
					soundPlayer.PlayPowerUp(0);
					LoadFrog(bigOne);
				}
				if (GUISettingss.ballSpeedFactor == 1 && isSpeedPowerup == true)
				{
					isSpeedPowerup = false;
					soundPlayer.PlayPowerDown(1);
				}
				if (GUISettingss.ballSizeFactor == 1 && isSizePowerup == true)
				{
					isSizePowerup = false;
					// The end of the size power-up restores the last growth stage, not the stage
					// the ball had before.
					LoadFrog(stages[stages.Length - 1]);
					soundPlayer.PlayPowerDown(0);
				}
				if (isEndStage == false)
				{
					// For example, speed 30, speed factor 1, SpeedIncPerLevel 0.1 and level 3 give
					// 30 × 1.3 = 39 units per second; z is then flattened to stay in the play
					// plane.
					transform.position += direction.normalized * Time.deltaTime * speed * (GUISettingss.ballSpeedFactor + SpeedIncPerLevel * GUISettingss.level);
					Vector3 pos = transform.position;
					pos.z = 0;
					transform.position = pos;
					transform.Rotate(rotationVect * Time.deltaTime * rotSpeed);
					transform.localScale = new Vector3(GUISettingss.ballSizeFactor, GUISettingss.ballSizeFactor, GUISettingss.ballSizeFactor);
				}
				else
				{
					// In the end stage, the ball stops travelling, levels its X and Y angles and
					// spins only about Z.
					Vector3 angles = transform.eulerAngles;
					angles.x = 0;
					transform.eulerAngles = angles;
					angles = transform.eulerAngles;
					angles.y = 0;
					transform.eulerAngles = angles;
					transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);
					transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
					// endLevelOffsetTime was set when the spider was eaten, so this is the number
					// of seconds since then.
					endLevelTimer = Time.time - endLevelOffsetTime;
					if (endLevelTimer % 60 > 3)
					{
						StartCoroutine(GameObject.Find("Manager").GetComponent<LevelController>().PrepareNewLevel());
						// Setting the offset to ten times the current time makes the difference
						// negative; C# % keeps the sign, so the > 3 test then fails and
						// PrepareNewLevel starts only once.
						endLevelOffsetTime = Time.time * 10;
					}
				}
				direction.z = 0;
			}
			// Leaving the bottom or either side limit destroys the ball, even while it is parked.
			if (transform.position.y < -GUISettingss.verLimit || (Mathf.Abs(transform.position.x) > GUISettingss.horLimit))
			{
				Destroy(gameObject);
			}
		}
		// Runs even mid-collision: the new level clears the guard, restores full size and aims the
		// ball diagonally up and right.
		if (GUISettingss.isNewLevel == true)
		{
			isColliding = false;
			direction = new Vector3(0.7f, 0.7f, 0);
			GUISettingss.ballSizeFactor = 1;
		}
	}
	
	public virtual void  OnCollisionEnter(Collision collision)
	{
		// Bullets and power-up pickups pass through without changing direction.
		if (collision.gameObject.name.IndexOf("Bullet") == - 1 && collision.gameObject.name.IndexOf("Powerup") == - 1 && isColliding == false)
		{
			isColliding = true;
			ContactPoint contact = collision.contacts[0];
			Vector3 normal = contact.normal;
			if (collision.gameObject.name.IndexOf("HONGO") != - 1)
			{
				// The HONGO object bounces the ball only at or above y = -19.5 and only once it is
				// released.
				if (contact.point.y >= -19.5f && GUISettingss.isStarting == false)
				{
					// Reflects only when the normal opposes the current vertical motion, so a
					// contact that is already separating does not flip the ball back.
					if (Mathf.Sign(normal.y) > 0 && Mathf.Sign(normal.y) != Mathf.Sign(direction.y))
					{
						direction = Vector3.Reflect(direction, normal.normalized);
						direction.Normalize();
					}
					else if (Mathf.Sign(normal.y) != Mathf.Sign(direction.y))
					{
						direction = Vector3.Reflect(direction, normal);
					}
					// A steep sideways, downward result is forced upward; for example, (0.9, -0.4)
					// becomes (0.5, 0.866).
					if (Mathf.Abs(direction.x) > 0.5f && direction.y < 0)
					{
						direction.y = 0.866f;
						direction.x = 0.5f * Mathf.Sign(direction.x);
						direction.z = 0;
					}
					GameObject.Find("Player").GetComponent<PlayerController>().PlayBounce();
					soundPlayer.PlayCroak();
					direction.z = 0;
					// Moves the ball 2 units along its new direction so it clears the contact
					// before the next frame.
					transform.position = transform.position + direction * 2;
				}
			}
			else
			{
				if (collision.gameObject.name.IndexOf("LeftWall") != - 1)
				{
					// Keeps the ball at least 3 units inside the wall, and flips x only when
					// moving toward it, so repeated contacts cannot send it back into the wall.
					if (transform.position.x < collision.transform.position.x + 3)
					{
						Vector3 pos = transform.position;
						pos.x = collision.transform.position.x + 3;
						transform.position = pos;
					}
					if (direction.x < 0)
					{
						direction.x = -direction.x;
						direction.z = 0;
					}
					soundPlayer.PlayBounce();
				}
				else
				{
					if (collision.gameObject.name.IndexOf("RightWall") != - 1)
					{
						if (transform.position.x > collision.transform.position.x - 3)
						{
							Vector3 pos = transform.position;
							pos.x = collision.transform.position.x - 3;
							transform.position = pos;
						}
						if (direction.x > 0)
						{
							direction.x = -direction.x;
							direction.z = 0;
						}
						soundPlayer.PlayBounce();
					}
					else
					{
						if (collision.gameObject.name.IndexOf("TopWall") != - 1)
						{
							if (transform.position.y > collision.transform.position.y - 3)
							{
								Vector3 pos = transform.position;
								pos.y = collision.transform.position.y - 3;
								transform.position = pos;
							}
							// The top wall always flips y, with no check of the current direction.
							direction.y = -direction.y;
							direction.z = 0;
							soundPlayer.PlayBounce();
						}
						else
						{
							if (collision.gameObject.name.IndexOf("Ball") != - 1)
							{
								soundPlayer.PlayBounce();
							}
							else
							{
								if (collision.gameObject.name.IndexOf("Spider") != - 1)
								{
									// Direction is zeroed even if the spider is inactive; only an
									// active spider gives its score, is moved to y -300, is
									// deactivated and starts the end-level timer.
									direction = new Vector3(0, 0, 0);
									if (GameObject.Find("Spider(Clone)").GetComponent<EnemyController>().isActive == true)
									{
										if (GUISettingss.isStarting == true)
										{
											GUISettingss.isStarting = false;
											isColliding = false;
										}
										transform.position = GameObject.Find("Spider(Clone)").transform.position;
										Vector3 spiderPos = GameObject.Find("Spider(Clone)").transform.position;
										spiderPos.y = -300;
										GameObject.Find("Spider(Clone)").transform.position = spiderPos;
										GUISettingss.score += GameObject.Find("Spider(Clone)").GetComponent<EnemyController>().score;
										GameObject.Find("Spider(Clone)").GetComponent<EnemyController>().isActive = false;
										endLevelOffsetTime = Time.time;
									}
									SwitchToEndStage();
								}
								else
								{
									// Axis-aligned normals flip only the matching component; other
									// normals reflect only when they oppose the vertical motion.
									if (Mathf.Abs(normal.x) == 1 && Mathf.Sign(normal.x) != Mathf.Sign(direction.x))
									{
										direction.x = -direction.x;
									}
									else
									{
										if (Mathf.Abs(normal.y) == 1 && Mathf.Sign(normal.y) != Mathf.Sign(direction.y))
										{
											direction.y = -direction.y;
										}
										else
										{
											if (Mathf.Sign(normal.y) != Mathf.Sign(direction.y))
											{
												direction = Vector3.Reflect(direction, normal);
											}
										}
									}
									direction.z = 0;
									direction.Normalize();
									if (soundPlayer != null)
									{
										soundPlayer.PlayCroak();
									}
									if (collision.gameObject.name.IndexOf("Block_") != - 1)
									{
										BlockController block = collision.gameObject.GetComponent<BlockController>();
										block.lives = block.lives - 1;
										GUISettingss.score += block.score;
										if (block.lives <= 0)
										{
											block.Explode();
										}
										else
										{
											block.ChangeColor();
										}
										soundPlayer.PlayBreak();
									}
									else
									{
										if (collision.gameObject.name.IndexOf("PBlock") != - 1)
										{
											// The character after "PBlock" (index 6) is parsed as
											// the power-up number; for example, "PBlock2" gives 2.
											string type = collision.gameObject.name[6].ToString();
											BlockPController block = collision.gameObject.GetComponent<BlockPController>();
											GUISettingss.score += block.score;
											block.Explode();
											soundPlayer.PlayBreak();
											soundPlayer.PlayPowerUpRelease(UnityBuiltins.parseInt(type));
										}
									}
								}
							}
						}
					}
				}
			}
			// && binds before ||, so too-flat or too-steep directions snap to (±0.866, ±0.5),
			// which is about unit length. A zero vector becomes (0.866, 0.5) because Mathf.Sign(0)
			// is 1.
			if ((Mathf.Abs(direction.x) > 0.866 || Mathf.Abs(direction.y) < 0.5 && Mathf.Abs(direction.x) < 0.866))
			{
				direction.x = 0.866f * Mathf.Sign(direction.x);
				direction.y = 0.5f * Mathf.Sign(direction.y);
			}
			direction.z = 0;
			{
				Vector3 pos = transform.position;
				pos.z = 0;
				transform.position = pos;
			}
			rotationVect = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
			isColliding = false;
		}
	}
}
