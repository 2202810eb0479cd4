using UnityEngine;

/// <summary>
/// Turns the frog's eyes toward the spider, or toward a point at the edge of sight when the spider
/// is out of view.
/// </summary>
[System.Serializable]
public class FrogController : MonoBehaviour
{
	public float maxVisionAngle = 80f;		// represents the maximum in which the enemy is perceived
	public bool isStartingFrog = false;
	
	private Transform eyes;				// reference to the eyes of the frog
	private Transform rightEye;			// reference to the right eye of the frog. used to control the eye rotation
	private Transform leftEye;			// reference to the left eye of the frog. used to control the eye rotation
	private Transform frontView;		// reference to an object placed in front of the frog to determine the eyes rotation when te opponent is out of sight
	private Vector3 lookVector;			// the eyes foward looking vector.
	private Vector3 eyesOrig;           //Used to reset the frink eyes every level load
	private GameObject spider;			// The enemy that the frog is looking for.
	private float tanValue;				// tangent value for 90deg
	private float vectAngle;			// angle between the spider and the eyes foward vector
	private float dotProd;				// used to get sign of the seeked spider.
	
	// Use this for initialization
	public void Start () {
		// A 90 degree maxVisionAngle makes this tangent unbounded.
		tanValue = Mathf.Tan(maxVisionAngle*Mathf.Deg2Rad); // get's the tan value just once to avoid hitches at update.
		if(isStartingFrog){ // this is more of a temporary solution but it works (starting frog has a different skeleton than all others).
			// The starting frog uses a different bone path to its eyes.
			eyes = transform.Find("Cuerpo").Find("ROOT").Find("Hombros").Find("Ojos");
		}else{
			if(transform.Find("Cuerpo") != null)
				eyes = transform.Find("Cuerpo").Find("Ojos");
			// Other frogs keep eyes under Cuerpo or under ROOT/Hombros; either path must exist.
			if(eyes == null)
				eyes = transform.Find("ROOT").Find("Hombros").Find("Ojos");
		}
		
		frontView = eyes.Find("PoV");
		rightEye = eyes.Find("Ojo Der");			// this could be done with the eyes transform and just moving somewhat to the left and somewhat to the right.
		leftEye = eyes.Find("Ojo Izq");
		spider = GameObject.Find("Spider(Clone)");
		eyesOrig = eyes.localPosition;
	}
	
	// Update is called once per frame
	public void Update () {
		
		if((spider != null)&&(rightEye != null)&&(leftEye != null)){ // IN CASE THE ENEMY GETS DELETED.. THIS KEEPS THINGS OK
			// The angle uses the spider's position relative to the eyes.
			vectAngle = Vector3.Angle(eyes.forward, spider.transform.position - eyes.position);
			if(vectAngle <= maxVisionAngle){
				rightEye.LookAt(spider.transform);
				leftEye.LookAt(spider.transform);
			}else if(vectAngle <= 90){
				lookVector = spider.transform.position - eyes.position - eyes.forward*5;
				// Within 90 degrees the eyes follow a point five units ahead, offset toward the
				// spider by 5 times the tangent.
				frontView.position = eyes.position+eyes.forward*5+lookVector.normalized*5*tanValue;
				rightEye.LookAt(frontView);
				leftEye.LookAt(frontView);
	
	
			}else{
				// Beyond 90 degrees the sign of the dot product with the eyes' right vector picks
				// which side the offset points to.
				dotProd = Vector3.Dot(spider.transform.position - eyes.position, eyes.right);
				lookVector = spider.transform.position - eyes.position - eyes.forward*5;
				frontView.position = eyes.position+eyes.forward*5+lookVector.normalized*5*tanValue*Mathf.Sign(dotProd);
				rightEye.LookAt(frontView);
				leftEye.LookAt(frontView);
	
			}
		}
		
		// The spider is looked up again each frame until one exists.
		if(spider == null)
			spider = GameObject.Find("Spider(Clone)");

	}
}
