using UnityEngine;

/// <summary>
/// Drives one of three frog types: the starting frog follows player input, a biting frog reacts to
/// the spider's distance, and a chomping frog loops its chomp.
/// </summary>
[System.Serializable]
public class FrogAnimController : MonoBehaviour
{
	public float distanceToEat = 1.5f;		// the distance at which the enemy can be to play the biting animation
	public float animationSpeed = 0.5f;		// controls the speed at which all the animations will play
	public bool isChomp = false;				// used to determine if the frog has to play the chomping animation
	public bool isStartingFrog = false;
	public float locScale = 1f;

	private GameObject enemy;				// the enemy prefab
	private Vector3 innerDistance; 	// the internal distance used to calcualte
	private bool isToChomp;					// determines if I can start the chomping animation in the Update() callback.
	private float invertDistance;			// used to find the value at which distance the bite animation must be.
	private bool isForward;					// used to know which movement is undergone by the ball
	private bool isBackwards;				// used to know which movement is undergone by the ball
	private bool isBalanceStop;
	private bool isJumping;
	private BallAudioController ballSound;

	// Use this for initialization
	public void Start () {
		isForward = false;
		isBackwards = false;
		isBalanceStop = false;
		isJumping = false;

		if(isStartingFrog){
			GetComponent<Animation>()["Balanceo"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>()["Balanceo"].speed = animationSpeed;
			
			GetComponent<Animation>()["Idle"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>()["Idle"].speed = animationSpeed;
			
			GetComponent<Animation>()["Salto"].wrapMode = WrapMode.Once;
			GetComponent<Animation>()["Salto"].speed = animationSpeed;
			
			enemy = GameObject.Find("Spider(Clone)");
			// The starting frog needs a BallAudioController on its parent for the jump sound.
			ballSound = transform.parent.gameObject.GetComponent(typeof(BallAudioController)) as BallAudioController;
		}else		
		if(!isChomp){
			// Stored once as a reciprocal, e.g. distanceToEat 1.5 gives 0.667.
			invertDistance = 1/distanceToEat;
			
			isToChomp = false;
			GetComponent<Animation>()["Bite"].wrapMode = WrapMode.Loop;
			// Speed 0 so the bite pose is set by hand from the spider's distance.
			GetComponent<Animation>()["Bite"].speed = 0;
			
			GetComponent<Animation>()["Idle"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>()["Idle"].speed = animationSpeed;
			
			enemy = GameObject.Find("Spider(Clone)");
		}else{
			GetComponent<Animation>()["Chomp"].wrapMode = WrapMode.ClampForever;
			GetComponent<Animation>()["Chomp"].speed = animationSpeed;
		}
		
		GetComponent<Animation>().Stop();
	}
	
	public void LateUpdate(){
		// The scale is set again after each animation update so the clips cannot change the frog's
		// size.
		if((!isChomp)&&(!isStartingFrog))transform.localScale = new Vector3(locScale,locScale,locScale);
	}
	
	// Update is called once per frame
	public void Update () {
		if(isStartingFrog){
			if(!isJumping){
				if(PlayerController.movementTo == "back"){
					if(!isBackwards){
						// Each sway starts from the clip's beginning and stops once past 15
						// percent of it, holding a lean.
						GetComponent<Animation>()["Balanceo"].normalizedTime = 0f;
						GetComponent<Animation>()["Balanceo"].speed = animationSpeed;
						isBackwards = true;
						isForward = false;
						isBalanceStop = false;

						GetComponent<Animation>().CrossFade("Balanceo");
					}
					if((GetComponent<Animation>()["Balanceo"].normalizedTime > 0.15f)&&(!isBalanceStop)){
						GetComponent<Animation>().Stop();
						isBalanceStop = true;
					}
				}else if(PlayerController.movementTo == "forward"){
					if(!isForward){
						GetComponent<Animation>()["Balanceo"].normalizedTime = 0f;
						// A forward sway plays the same clip backwards, so its time goes below zero.
						GetComponent<Animation>()["Balanceo"].speed = -animationSpeed;
						isForward = true;
						isBackwards = false;
						isBalanceStop = false;
						GetComponent<Animation>().CrossFade("Balanceo");
					}
					if((GetComponent<Animation>()["Balanceo"].normalizedTime < -0.15f)&&(!isBalanceStop)){
						GetComponent<Animation>().Stop();
						isBalanceStop = true;
					}
				}else if(PlayerController.movementTo == "jump"){
					if(!isJumping){
						ballSound.PlayJump();
						GetComponent<Animation>().CrossFade("Salto");
						isJumping = true;
					}
				}else{
					GetComponent<Animation>().CrossFade("Idle");
					isForward = false;
					isBackwards = false;
					isBalanceStop = false;
				}
			}else{
				// The game's starting state is cleared once the jump is 90 percent done.
				if((GetComponent<Animation>()["Salto"].normalizedTime > 0.9f)&&(GUISettingss.isStarting)){
					GUISettingss.isStarting = false;
				}
			}
		}else if(!isChomp){
			if(enemy != null){
				GetComponent<Animation>()["Bite"].time = GetComponent<Animation>()["Bite"].time + Time.deltaTime;
				
				innerDistance = enemy.transform.position-transform.position;
	
				if(innerDistance.magnitude <= distanceToEat){
					if(!isToChomp){
						isToChomp = true;
						GetComponent<Animation>().CrossFade("Bite");
					}
					// Bite pose from distance: at 0 it is 0.5, at distanceToEat it is 0, e.g. 0.75
					// of 1.5 gives 0.25.
					GetComponent<Animation>()["Bite"].normalizedTime = 0.5f - (innerDistance.magnitude * invertDistance*0.5f);
				}else{
					if(isToChomp){
						isToChomp = false;
						// Stops the bite once the spider leaves range so it restarts when it comes
						// back.
						GetComponent<Animation>().Stop();
					}
				}
			} 
		}else{
			GetComponent<Animation>().CrossFade("Chomp");
		} 
	}
}
