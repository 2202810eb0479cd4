using UnityEngine;

/// <summary>
/// A block that takes hits and explodes, worth score points when destroyed.
/// </summary>
[System.Serializable]
public class BlockController : MonoBehaviour
{
	public int lives = 1;				// the number of hits that the block can withstand.
	public int score = 50;				// the score added to the total when the block is destroyed.
	public bool isIndestructible = false;	// is the block indestructible? (e.g. stone block)

	public void ChangeColor(){
		// Each hit that the block survives darkens it, so its colour shows the damage.
		Renderer blockRenderer = GetComponent<Renderer>();
		blockRenderer.material.color = Color.Lerp(blockRenderer.material.color, Color.black, 0.3f);
	}

	public void Explode()
	{
		Detonator det = gameObject.GetComponent(typeof(Detonator)) as Detonator;
		det.Explode();
		
		// The block is moved far below the play area instead of being destroyed, so the Detonator
		// on it can keep running its effect.
		float _yPos = -5000;
		Vector3 _pos = transform.position;
		_pos.y = _yPos;
		transform.position = _pos;
	}

	public void Awake()
	{
		// Objects whose name contains "SBlock" keep their scene tag; every other block is tagged
		// "Block".
		if(!gameObject.name.Contains("SBlock")) gameObject.tag = "Block";
	}
}
