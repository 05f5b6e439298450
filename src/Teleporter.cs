/*
 * Moves a Player-tagged collider to Connection on trigger entry. A static flag, cleared one second
 * later through Invoke, then blocks every teleporter, so the destination pad cannot send the
 * player straight back.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour {
    public Transform Connection;
    private static bool _wait;

    private void OnDrawGizmos() {
        if (Connection == null) return;
        
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, Connection.position);
    }

    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player") || 
            _wait) return;
        
        Debug.Log("Swoooth");
        // The controller is disabled around the move so that it does not override the direct
        // position write.
        other.GetComponent<CharacterController>().enabled = false;
        other.transform.position = Connection.position;
        other.GetComponent<CharacterController>().enabled = true;
        _wait = true;
        Invoke(nameof(EndWait), 1f);
    }

    private void EndWait() => _wait = false;
}
