// Stand-in for the Detonator explosion library: the effect is a renderer's, so this component only counts what it
// was asked to explode.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public int explosions;
	public void Explode() { explosions++; }
}
