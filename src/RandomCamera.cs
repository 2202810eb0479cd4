/*
 * Flies the camera along a four-point path for flightTime seconds while facing _target, extending
 * the path with new points as it goes. After that it hands the children of cubes and games to
 * physics and eases the camera and _target toward a fixed view of gameLogo. Start fills path,
 * Update advances and rebuilds it, and the other methods read it.
 */
using UnityEngine;

[System.Serializable]
public class RandomCamera : MonoBehaviour {
	public float speed = 2f;
	public Transform _target;
	public Transform quabetixLogo;
	public Transform gameLogo;
	float randomPointsTime = 2f;
	float flightTime = 4f;
	private	Transform[]	markers	=	new	Transform[4];
	private Vector3[] path = new Vector3[4];
	
	private float fraction;
	private float _speed;
	private float boundary = 2f / 3f;
	private bool godown = false;
	
	public Transform quabetix;
	public Transform cubes;
	public Transform games;
	
	public virtual void Start () {
		// With four entries in path, the i < 10 test holds for each one, so every starting point
		// is (0, 1.48, -1).
		for (var i = 0; i < path.Length; i++) {
			if (i < 10)
				path[i] = new Vector3(0, 1.48f, -1f);
			else
				path[i] = RandomPoint();
			var go = new GameObject();
			go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			go.transform.position = path[i];
			markers[i] = go.transform;
		}
		
		// Dividing by path length makes fraction advance at about speed world units per second,
		// whatever the path's length.
		_speed = speed / GetPathLength();
		
		_target.position = quabetixLogo.position;
	}
	
	public virtual void Update () {
		if (Time.time < flightTime) {
			transform.position = iTween.PointOnPath(path, fraction);
			transform.LookAt(_target);
	
			fraction += Time.deltaTime * _speed;
			// Past two thirds of the path, the oldest point is dropped, the camera's own position
			// becomes path[1], a new point is appended, and fraction restarts at one third, so the
			// flight carries on along the rebuilt path.
			if (fraction > boundary)
			{
				path[0] = path[1];
				path[1] = transform.position;
				path[2] = path[3];
				
				path[3] = RandomPoint();
				
				fraction = 1f / 3f;
				_speed = speed / GetPathLength();
				
				SetMarkers();
			}
		} else if (!godown) {
			// Runs once after flightTime: hands the logo pieces to physics, each with a random spin.
			foreach(Transform tr in cubes) {
				tr.GetComponent<Rigidbody>().isKinematic = false;
				tr.GetComponent<Rigidbody>().WakeUp();
				tr.GetComponent<Rigidbody>().angularVelocity = Random.onUnitSphere * 1f;
			}
			foreach(Transform tr in games) {
				tr.GetComponent<Rigidbody>().isKinematic = false;
				tr.GetComponent<Rigidbody>().WakeUp();
				tr.GetComponent<Rigidbody>().angularVelocity = Random.onUnitSphere * 1f;
			}
			godown = true;
		}
		
		if (godown) {
			// Lerp with Time.deltaTime * 2 closes a share of the remaining gap each frame, about
			// 3.3% at 60 fps, so both slow as they arrive.
			_target.position = Vector3.Lerp(_target.position, gameLogo.position, Time.deltaTime * 2f);
			transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0.48f, -1.5f), Time.deltaTime * 2f);
			transform.LookAt(_target);
		}
	}
	
	public virtual void SetMarkers () {
		for (var i = 0; i < markers.Length; i++)
			markers[i].position = path[i];
	}
	
	public virtual float GetPathLength () {
		float length = 0;
		for (var i = 1; i < path.Length; i++) {
			length += Vector3.Distance(path[i - 1], path[i]);
		}
		return length;
	}
	
	public virtual Vector3 RandomPoint () {
		// New points are random near the logo only before randomPointsTime; after that every new point
		// is (0, 0, -1).
		if (Time.time < randomPointsTime) {
			var x = Random.Range(-0.5f, 0.5f);
			var y = Random.Range(1.18f, 1.78f);
			var z = Random.Range(-0.3f, -1f);
			return new Vector3(x, y, z);
		}
		else
			return new Vector3(0, 0, -1);
	}
}
