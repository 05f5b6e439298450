using Mirror;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(NavMeshAgent))]
public class ImaginationOrb : MonoBehaviour
{
	public float WaitDistance;
	
	private bool _done;
	private GameObject _player;
	
	// Done in an animation event
	private void Done()
	{
		_done = true;
	}
	
	private void Update()
	{
		// Looks up the player until one has the "Player" tag, not every frame.
		if (!_player) _player = GameObject.FindGameObjectWithTag("Player");
		if(!_player || Vector3.Distance(_player.transform.position, transform.position) >
		   WaitDistance)
			return;
		
		if(_done == false)
			return;

		// Fires only once per Done event, because the flag is cleared right after.
		GetComponent<Animator>().SetTrigger("Continue");
		_done = false;
	}
}
