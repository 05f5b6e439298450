using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering.PostProcessing;

[RequireComponent(typeof(Camera))]
public class DofAutoFocus : MonoBehaviour
{
    [SerializeField]
    private PostProcessVolume _profile;

    [SerializeField]
    private float _lerpSpeedMultiplier;

    [SerializeField]
    private float _maxDistance;
    
    [SerializeField]
    private LayerMask _mask;

    private Camera _camera;

    private float _distance;

    private DepthOfField _dof;

    // Start is called before the first frame update
    void Start()
    {
        _camera = GetComponent<Camera>();
        _dof = _profile.profile.GetSetting<DepthOfField>();

    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        bool hasHit = Physics.Raycast(_camera.transform.position, _camera.transform.forward, out hit, _maxDistance, _mask);

        // This is the camera's own position, because RequireComponent keeps the camera on this
        // object. With nothing in reach the focus goes to the ray's reach.
        float distance = hasHit ? Vector3.Distance(hit.point, transform.position) : _maxDistance;

        if (distance > _distance)
        {
            // The focus moves a fixed step per frame toward the measured distance, and the check
            // below stops it from overshooting. For example, with speed 0.5, focus at 3 and target
            // at 10, the focus goes 3.5, then 4.0, and ends exactly at 10.
            _distance += 1 * _lerpSpeedMultiplier;
            if (_distance > distance)
            {
                _distance = distance;
            }
        }

        if (distance < _distance)
        {
            _distance -= 1 * _lerpSpeedMultiplier;
            if (_distance < distance)
            {
                _distance = distance;
            }
        }
        // Caps the focus at the ray's reach.
        if (_distance > _maxDistance)
        {
            _distance = _maxDistance;
        }

        _dof.focusDistance.value = _distance;
    }
}
