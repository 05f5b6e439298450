/*
 * Lets the camera grab a rigidbody with the interaction key, hold it in front of the view, and
 * throw it with a second press. Update has two states, chosen by whether _target is set: with
 * nothing held it raycasts for something to pick up, and while holding it moves the object every
 * frame and waits for the throw.
 */
using UnityEngine;

/// <summary>
/// Allows for the picking up and throwing of items with relatives ease.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ObjectPickup : MonoBehaviour
{
    [SerializeField] private float _maxPickupDistance;
    [SerializeField] private LayerMask _mask;
    [SerializeField] private float _throwSpeed;
    [SerializeField] private float _holdDistance;
    
    private Transform _target;
    private Rigidbody _rigidbody;
    private RigidbodyConstraints _constraints;
    private Camera _camera;
    private float _originalHold;
    
    private void Start() {
        _camera = GetComponent<Camera>();
        _originalHold = _holdDistance;
    }

    private void Update() {
        if (_target) {
            _rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            // A 0.1-unit probe ahead of the held object pulls it 0.1 closer each frame while
            // something is in the way and lets it drift back out otherwise, clamped between 0 and
            // _originalHold.
            Physics.Raycast(_target.position, _camera.transform.forward, out RaycastHit castInfo, 0.1f, _mask);

            if (castInfo.transform) {
                _holdDistance -= 0.1f;
            }
            else {
                _holdDistance += 0.1f;
            }

            if (_holdDistance < 0) {
                _holdDistance = 0;
            }
            else if (_holdDistance > _originalHold) {
                _holdDistance = _originalHold;
            }
            
            _target.rotation = Quaternion.identity;
            _target.position = _camera.transform.position + _camera.transform.forward * _holdDistance;

            if (!Input.GetKeyDown(KeyBind.Interaction)) return;
            
            // The saved constraints are restored before the force is added, since a body frozen on
            // all axes would not move.
            _rigidbody.constraints = _constraints;
            _rigidbody.AddForce(_camera.transform.forward * _throwSpeed);
            _rigidbody = null;
            _target = null;
        }
        else {
            if (!Input.GetKeyDown(KeyBind.Interaction)) return;

            Physics.Raycast(_camera.transform.position, _camera.transform.forward, out RaycastHit hit, _maxPickupDistance,
                _mask);

            if (!hit.transform) return;

            // The rigidbody is taken from the hit object's root, so hitting a child collider of a
            // physics object still counts as a pickup.
            Rigidbody rb = hit.transform.root.GetComponent<Rigidbody>();

            if (!rb) {
                return;
            }

            _target = hit.transform;
            _rigidbody = rb;
            _constraints = rb.constraints;
        }
    }
}
