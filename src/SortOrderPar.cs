/*
 * Sets one sorting order on the particle renderers of this object and its three children, and
 * starts or stops their emission together.
 */
using UnityEngine;

public class SortOrderPar : MonoBehaviour 
{
	public GameObject child1;
	public GameObject child2;
	public GameObject child3;

	public int sortingOrder=10;
	
	void Start () 
	{
		// All four objects need a ParticleEmitter and a Renderer. With the default of 10, they
		// draw above lower orders in the same sorting layer.
		GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder=sortingOrder;
		child1.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder=sortingOrder;
		child2.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder=sortingOrder;
		child3.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder=sortingOrder;
	}
	
	
	void Update () 
	{
	}
	void stop()
	{
		GetComponent<ParticleEmitter>().emit=false;
		child1.GetComponent<ParticleEmitter>().emit=false;
		child2.GetComponent<ParticleEmitter>().emit=false;
		child3.GetComponent<ParticleEmitter>().emit=false;
	}
	void play()
	{
		// Clearing first makes play restart from empty. stop only halts emission, so live
		// particles finish.
		GetComponent<ParticleEmitter>().ClearParticles();
		child1.GetComponent<ParticleEmitter>().ClearParticles();
		child2.GetComponent<ParticleEmitter>().ClearParticles();
		child3.GetComponent<ParticleEmitter>().ClearParticles();
		
		GetComponent<ParticleEmitter>().emit=true;
		child1.GetComponent<ParticleEmitter>().emit=true;
		child2.GetComponent<ParticleEmitter>().emit=true;
		child3.GetComponent<ParticleEmitter>().emit=true;
	}
}
