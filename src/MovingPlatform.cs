/*
 * Moves Platform between StartPosition and EndPosition over TimeToMove × 60 physics steps, going
 * back and forth when Reverse is set. While the player is inside the trigger, each step also moves
 * the player's CharacterController by the same per-step distance toward the current destination,
 * aimed by FaceObject.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public Transform Platform;
    public Transform StartPosition;
    public Transform EndPosition;
    public uint      TimeToMove;
    public bool      Reverse;
    [Header("Empty object as a child of Platform.")] public Transform FaceObject;

    private float _lerpIndex;
    private bool  _playerOnPlatform;
    private bool _reverse;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(StartPosition.position, EndPosition.position);
    }

    private void FixedUpdate()
    {
        // The player is carried only while the platform moves, not once it rests at EndPosition.
        if (_playerOnPlatform && (_reverse || _lerpIndex < TimeToMove * 60))
        {
            var player = GameObject.FindGameObjectWithTag("Player");
            
            // FaceObject only gives the direction of the carry, so it has to sit on the platform
            // as its tooltip says.
            FaceObject.LookAt(_reverse ? StartPosition : EndPosition);

            player.GetComponent<CharacterController>()
                .Move(FaceObject.forward * (Vector3.Distance(StartPosition.position, EndPosition.position) / (TimeToMove * 60)));
        }
        
        Platform.position = Vector3.Lerp(StartPosition.position,
            EndPosition.position,
            (!_reverse ? _lerpIndex++ : _lerpIndex--) / (TimeToMove * 60));
        
        // Without Reverse the platform does not turn back at the end: Lerp clamps, so it rests at
        // EndPosition.
        if ((_lerpIndex >= (TimeToMove * 60) && Reverse) || _lerpIndex <= 0f)
        {
            _reverse = !_reverse;
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Player"))
        {
            _playerOnPlatform = true;
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.CompareTag("Player"))
        {
            _playerOnPlatform = false;
        }
    }
}
