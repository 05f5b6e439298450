/*
 * Lets the player look through a separate camera when standing within 1.5 units of this object, by
 * registering an interaction prompt with HelpText whose callback swaps the player camera for
 * Camera. In curve mode the camera rides a BGCurve cursor each frame until it reaches the curve's
 * end, then the player view returns on its own. In zoom mode the camera jumps to CameraPos, player
 * control and UserCombat are disabled, and the depth-of-field volume is shown; the mouse then
 * turns the view and the scroll wheel sets focus until Escape restores everything. The game is
 * paused through Time.timeScale for as long as the view is active.
 */
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.CrossPlatformInput;

public class Binoculars : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every Binoculars instance; true from entering the view until
    /// either exit path clears it.
    /// </summary>
    public static bool InUse;

    /// <summary>
    /// Added to the cursor distance once per frame, not scaled by time, so the curve still advances
    /// while timeScale is 0.
    /// </summary>
    public float Speed = 0.01f;
    [Header("Curve Camera (Leave false for zoom camera.)")]
    public bool UseCurve;

    public BGCurve Curve;
    public Camera Camera;

    [Header("Zoom Camera")]
    public Transform CameraPos;

    public PostProcessVolume BinocularsDof;
    private Camera _playerCamera;
    private bool _used;

    private void Start()
    {
        // Without a player, _playerCamera stays null and Update returns at once, so the binoculars
        // never activate.
        if (!UserCombat.Player) return;

        _playerCamera = UserCombat.Singleton.Camera;
    }

    private void Update()
    {
        if (!_playerCamera) return;
        if (!_used)
            if (Vector3.Distance(_playerCamera.transform.root.position, transform.position) < 1.5f)
            {
                // The prompt is re-added every frame while in range; Author = this is what lets
                // HelpText.Remove(this) drop it when the player walks away or accepts.
                HelpText.Add(new Prompt
                {
                    Author = this,
                    Text = $"Press {KeyBind.Interaction} to look into the Binoculars",
                    Callback = () =>
                    {
                        InUse = true;
                        _used = true;
                        _playerCamera.enabled = false;
                        Camera.enabled = true;
                        HelpText.Remove(this);

                        // Curve mode stops here, leaving the camera's placement to the curve
                        // cursor and leaving the player controller and DOF volume as they were.
                        if (UseCurve) return;

                        Camera.transform.position = CameraPos.position;

                        if (_playerCamera == null) return;

                        UserCombat.Singleton.Controller.enabled = false;
                        UserCombat.Singleton.enabled = false;
                        BinocularsDof.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                HelpText.Remove(this);
            }
        else
        {
            if (Input.GetKeyDown(KeyCode.F2)) Screenshot.TakeScreenshot(Camera, false, 3840, 2160);

            // Reapplied every frame while in use; only the two exit paths set it back to 1.
            Time.timeScale = 0;
            if (UseCurve)
            {
                var math = Curve.GetComponent<BGCcMath>();
                var followCurve = Curve.GetComponent<BGCcCursorObjectTranslate>();
                followCurve.Cursor.Distance += Speed;

                Camera.enabled = true;

                // Example: a curve 10 units long with Speed 0.01 ends after 1000 frames.
                if (followCurve.Cursor.Distance >= math.Math.GetDistance())
                {
                    InUse = false;
                    Time.timeScale = 1;
                    _used = false;
                    _playerCamera.GetComponentInParent<FirstPersonController>().enabled = true;
                    _playerCamera.enabled = true;
                    Camera.enabled = false;

                    // Rewinds the cursor so the next use starts from the curve's beginning.
                    followCurve.Cursor.Distance = 0;
                }
            }
            else
            {
                var axis = Input.GetAxis("Mouse ScrollWheel");
                var dof = BinocularsDof.profile.GetSetting<DepthOfField>();

                if (axis > 0)
                {
                    // Focus moves one unit per scroll notch; from 19 it steps to 20, but at 20 the
                    // check 21 < 20.5 fails, and likewise the lower bound stops at 4.
                    if (dof.focusDistance + 1 < 20.5f) dof.focusDistance.value++;
                }
                else if (axis < 0)
                {
                    if (dof.focusDistance - 1 > 3.5f) dof.focusDistance.value--;
                }

                var x = CrossPlatformInputManager.GetAxis("Mouse X") * .5f;
                Camera.transform.localRotation *= Quaternion.Euler(0, x, 0);
                var eulerAngles = Camera.transform.localRotation.eulerAngles;
                // Euler angles read back in 0–360, so yaw of 31–59 snaps to 30 and 301–329 snaps
                // to 330, keeping the view near ±30 degrees of forward.
                if (eulerAngles.y > 30 && eulerAngles.y < 60)
                {
                    Camera.transform.eulerAngles = new Vector3(eulerAngles.x, 30, 0);
                }
                else if (eulerAngles.y < 330 && eulerAngles.y > 300)
                {
                    Camera.transform.eulerAngles = new Vector3(eulerAngles.x, 330, 0);
                }

                var y = CrossPlatformInputManager.GetAxis("Mouse Y") * .5f;
                Camera.transform.localRotation *= Quaternion.Euler(-y, 0, 0);
                eulerAngles = Camera.transform.localRotation.eulerAngles;
                if (eulerAngles.x > 30 && eulerAngles.x < 60)
                {
                    Camera.transform.eulerAngles = new Vector3(30, eulerAngles.y, 0);
                }
                else if (eulerAngles.x < 330 && eulerAngles.x > 300)
                {
                    Camera.transform.eulerAngles = new Vector3(330, eulerAngles.y, 0);
                }


                // Composing yaw and pitch rotations can introduce roll, so z is zeroed each frame.
                eulerAngles = Camera.transform.eulerAngles;
                Camera.transform.eulerAngles = new Vector3(eulerAngles.x, eulerAngles.y, 0);

                // An empty-text prompt re-added each frame so Escape triggers the exit callback
                // while zoomed.
                HelpText.Add(new Prompt
                {
                    Author = this,
                    Text = "",
                    AdditionalKeyCodes = new[] {KeyCode.Escape},
                    Callback = () =>
                    {
                        InUse = false;
                        Time.timeScale = 1;
                        _used = false;
                        if (_playerCamera == null) return;
                        _playerCamera.GetComponentInParent<UserCombat>().enabled = true;
                        _playerCamera.GetComponentInParent<FirstPersonController>().enabled = true;
                        _playerCamera.enabled = true;
                        Camera.enabled = false;
                        BinocularsDof.gameObject.SetActive(false);
                        HelpText.Remove(this);
                    }
                });
            }
        }
    }
}
