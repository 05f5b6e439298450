/*
 * Raises the render queue of the object's material by AddQueue, falling back to a Projector's
 * material after 0.1 seconds when there is no Renderer.
 */
using UnityEngine;

public class ExplosionsShaderQueue : MonoBehaviour
{
	public int AddQueue = 1;
	private Renderer rend;
	
	private void Start () 
	{
		rend = GetComponent<Renderer>();
		if(rend != null)
		{
			rend.sharedMaterial.renderQueue += AddQueue;
		}
		else
			Invoke("SetProjectorQueue",0.1f);
	}
	
	private void SetProjectorQueue()
	{
		var projector = GetComponent<Projector>();
		projector.material.renderQueue += AddQueue;
	}
	
	void OnDisable()
	{
		if (rend != null) {
			// A queue of -1 returns the shared material to its shader's own queue.
			rend.sharedMaterial.renderQueue = -1;
		}
	}
}
