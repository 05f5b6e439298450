using UnityEngine;

/// <summary>
/// Moves the player through its CharacterController: W/A/S/D walk, LeftShift runs, LeftControl
/// crouches and Space jumps, under gravity. "Mouse X" turns the body and "Mouse Y" pitches the
/// child camera.
/// </summary>
public class FirstPersonController : MonoBehaviour
{
    [SerializeField] private float _walkSpeed = 2f;
    [SerializeField] private float _runSpeed = 4f;
    [SerializeField] private float _crouchSpeed = 1f;
    [SerializeField] private float _jumpSpeed = 4f;
    [SerializeField] private float _gravity = 9.81f;
    [SerializeField] private float _mouseSensitivity = 2f;

    /// <summary>
    /// Moving, not running.
    /// </summary>
    [HideInInspector] public bool IsWalking;
    [HideInInspector] public bool IsRunning;
    [HideInInspector] public bool IsCrouching;
    /// <summary>
    /// Set by Jump until the player lands; while set, standing on the ground does not cancel the
    /// upward speed. Projectile hits clear it.
    /// </summary>
    [HideInInspector] public bool Flying;

    private CharacterController _controller;
    private Transform _camera;
    private float _verticalSpeed;

    private void Start()
    {
        _controller = GetComponent<CharacterController>();
        _camera = GetComponentInChildren<Camera>().transform;
    }

    private void Update()
    {
        transform.Rotate(0, Input.GetAxis("Mouse X") * _mouseSensitivity, 0);
        // localEulerAngles reads 0 to 360, so angles past 180 are looking up.
        var pitch = _camera.localEulerAngles.x;
        if (pitch > 180) pitch -= 360;
        pitch -= Input.GetAxis("Mouse Y") * _mouseSensitivity;
        _camera.localEulerAngles = new Vector3(Mathf.Clamp(pitch, -90, 90), 0, 0);

        var input = new Vector3(Axis(KeyCode.D, KeyCode.A), 0, Axis(KeyCode.W, KeyCode.S));
        IsCrouching = Input.GetKey(KeyCode.LeftControl);
        IsRunning = input != Vector3.zero && !IsCrouching && Input.GetKey(KeyCode.LeftShift);
        IsWalking = input != Vector3.zero && !IsRunning;

        if (_controller.isGrounded && !Flying)
        {
            _verticalSpeed = 0;
            if (Input.GetKeyDown(KeyCode.Space)) Jump(_jumpSpeed);
        }

        _verticalSpeed -= _gravity * Time.deltaTime;
        var speed = IsCrouching ? _crouchSpeed : IsRunning ? _runSpeed : _walkSpeed;
        var velocity = transform.TransformDirection(input.normalized) * speed + Vector3.up * _verticalSpeed;
        _controller.Move(velocity * Time.deltaTime);

        if (Flying && _controller.isGrounded && _verticalSpeed < 0) Flying = false;
    }

    /// <summary>
    /// Sets the upward speed; JumpPad calls it repeatedly with a falling force.
    /// </summary>
    public void Jump(float force)
    {
        _verticalSpeed = force;
        Flying = true;
    }

    /// <summary>
    /// Multiplies walking and running speed; the upgrade station's speed choice calls it.
    /// </summary>
    public void RaiseSpeed(float factor)
    {
        _walkSpeed *= factor;
        _runSpeed *= factor;
    }

    private static float Axis(KeyCode positive, KeyCode negative)
        => (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0);
}
