using Mirror;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(NavMeshAgent))]
public class ImaginationOrb : MonoBehaviour
{
	public float WaitDistance;
	
	private bool _done;
	
	// Done in an animation event
	private void Done()
	{
		_done = true;
	}
	
	private void Update()
	{
		// Looks up the player every frame and throws if no object has the "Player" tag.
		if(Vector3.Distance(GameObject.FindGameObjectWithTag("Player").transform.position, transform.position) >
		   WaitDistance)
			return;
		
		if(_done == false)
			return;

		// Fires only once per Done event, because the flag is cleared right after.
		GetComponent<Animator>().SetTrigger("Continue");
		_done = false;
	}
}
