/*
 * Runs a detachable fly camera for taking stills and frame-by-frame video while the game is
 * paused. Setting Enabled swaps the player's camera, HUD, crosshair and controls for this camera
 * and sets the time scale to 0, and Update then reads the keys each frame. Home and End store two
 * points on a scene LineRenderer, and Ctrl+F2 copies them and starts recording. While recording,
 * each frame RecordFrame moves the camera along that line, saves a screenshot and lets time run at
 * TimeScale, until LengthInFrames images are passed to Screenshot.MakeVideo. Start must run before
 * Enabled is set, because the setter reads the static Camera and Singleton that Start fills.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

#endregion

public class FreeCam : MonoBehaviour
{
    public float FlySpeed;
    public float SlowDownRatio;
    public float AccelerationRatio;
    public int Width = 3840;
    public int Height = 2160;
    public PostProcessVolume PpStack;

    [SerializeField] Camera _camera;
    public static Camera Camera;

    [Tooltip("How many frames per second.")]
    [Header("Recording")]
    public int FrameRate;

    [Tooltip("How many frames shall be recorded.")]
    public int LengthInFrames;

    [Tooltip("How much time shall pass between frames.")]
    public float TimeScale;

    [Tooltip("Lower is better quality, 15-25 is good.")]
    public int Quality;

    /// <summary>
    /// Holds the names returned by Screenshot.TakeScreenshot, one per recorded frame; its Count
    /// also sets how far along the line the camera is.
    /// </summary>
    readonly List<string> _videoImages = new List<string>();

    static GameObject _crossHair;

    static bool _enabled;
    float _yaw;
    float _pitch;

    bool _advanceFrame, _settings;
    int _seekRealtime;
    LineRenderer _line;
    Vector3 _start, _end;

    static FreeCam Singleton;

    public static bool ToggleMovement;

    bool _isRecording;

    /// <summary>
    /// Reports the capture settings as one text block, one field per line.
    /// </summary>
    public override string ToString()
    {
        return "Media Capture Info\n" +
               $"Resolution: {Width}x{Height}\n" +
               $"Video Length: {LengthInFrames} frames\n" +
               $"Frame Rate: {FrameRate}\n" +
               $"Video/frame TimeScale: {TimeScale}\n" +
               $"Video Quality: {Quality}\n";
    }

    public static bool Enabled
    {
        get => _enabled;
        // On both enable and disable, the free camera is snapped to the player camera's position
        // and rotation.
        set
        {
            Camera realCamera = UserCombat.Singleton.Camera;
            Camera freeCamera = Camera;

            // The crosshair is looked up by tag once and kept in a static field for later toggles.
            if (_crossHair == null)
            {
                _crossHair = GameObject.FindGameObjectWithTag("CrossHair");
            }
            _crossHair.SetActive(!value);
            Time.timeScale = value ? 0 : 1;
            freeCamera.gameObject.SetActive(value);
            ToggleMovement = value;

            Transform realCamTransform = realCamera.transform;
            Transform freeCamTransform = freeCamera.transform;

            freeCamTransform.position = realCamTransform.position;
            freeCamTransform.rotation = realCamTransform.rotation;
            Singleton.PpStack.gameObject.SetActive(value);

            realCamera.enabled = !value;
            UserCombat.Singleton.enabled = !value;
            UserCombat.Singleton.Controller.enabled = !value;

            UserCombat.Singleton.HUD.SetActive(!value);
            _enabled = value;

            // Only cameras whose depth differs from 0 by more than 0.01 are toggled against the
            // value; depth-0 cameras are left as they are.
            foreach (Camera go in FindObjectsOfType<Camera>())
            {
                if (Math.Abs(go.depth) > 0.01f)
                {
                    go.enabled = !value;
                }
            }
        }
    }

    void Start()
    {
        Camera = _camera;
        _line = FindObjectOfType<LineRenderer>();
        Singleton = this;
    }

    void Update()
    {
        if (!Enabled)
        {
            return;
        }

        // Escape toggles a settings state that blocks all other input in Update until Escape is
        // pressed again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _settings = !_settings;
            return;
        }

        if (_settings)
        {
            return;
        }

        // Once _advanceFrame is set, time is frozen again at the start of every Update, so a time
        // scale set later in the same Update by Tab or RecordFrame lasts only one frame.
        if (_advanceFrame)
        {
            Time.timeScale = 0;
        }

        if (_isRecording)
        {
            RecordFrame();
        }
        else if (Input.GetKeyDown(KeyCode.F2) && Input.GetKey(KeyCode.LeftControl))
        {
            Debug.Log("Starting video");
            // Recording uses the line endpoints as they are at this moment; later changes to the
            // line do not affect this recording.
            _start = _line.GetPosition(0);
            _end = _line.GetPosition(1);
            _isRecording = true;
        }
        else
        {
            if (ToggleMovement)
            {
                Movement();
            }

            if (Input.GetKey(KeyCode.F2))
            {
                Screenshot.TakeScreenshot(Camera, false, Width, Height);
            }

            float scrollval = Input.GetAxis("Mouse ScrollWheel");
            DepthOfField depthofField = PpStack.profile.GetSetting<DepthOfField>();
            if (scrollval > 0)
            {
                // Focus moves in 0.25 steps. Starting from 1.0, decreasing stops at 0.75 because
                // 0.75 - 1 is not greater than -0.25. Increasing stops at 39.5 because 39.5 + 1 is
                // not below 40.5.
                if (depthofField.focusDistance.value + 1 < 40.5)
                {
                    depthofField.focusDistance.value += 0.25f;
                }
            }
            else if (scrollval < 0)
            {
                if (depthofField.focusDistance.value - 1 > -0.25f)
                {
                    depthofField.focusDistance.value -= 0.25f;
                }
            }

            if (Input.GetKeyDown(KeyCode.F11))
            {
                Enabled = false;
                return;
            }

            if (Input.GetKeyDown(KeyCode.Home))
            {
                _line.SetPosition(0, Camera.transform.position);
            }

            if (Input.GetKeyDown(KeyCode.End))
            {
                _line.SetPosition(1, Camera.transform.position);
            }

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Debug.Log("Key down");
                _advanceFrame = true;
                Time.timeScale = 1;
            }

            // Holding Tab counts Update calls. After 180 calls, about three seconds at 60 fps,
            // time advances one frame on every Update until Tab is released and the count resets.
            if (Input.GetKey(KeyCode.Tab))
            {
                _seekRealtime++;
                if (_seekRealtime >= 60 * 3)
                {
                    _advanceFrame = true;
                    Time.timeScale = 1;
                }
            }

            if (Input.GetKeyUp(KeyCode.Tab))
            {
                Debug.Log("Key up");
                _seekRealtime = 0;
            }
        }
    }

    void MoveInLine()
    {
        // The fraction is computed in double. For example, with LengthInFrames 100 and 25 images
        // saved, t is 0.25. The camera moves before each shot, so the first frame is at _start and
        // the last at 99/100 of the way.
        Camera.transform.position = Vector3.Lerp(_start, _end, (float)((double)_videoImages.Count / LengthInFrames));
    }

    void RecordFrame()
    {
        // An endpoint at the world origin counts as unset, and the camera then stays where it is.
        if (_start != Vector3.zero && _end != Vector3.zero)
        {
            MoveInLine();
        }

        string name = Screenshot.TakeScreenshot(Camera, true, Width, Height);
        _videoImages.Add(name);
        _advanceFrame = true;

        Time.timeScale = TimeScale;

        // Holding F2+Delete ends the recording early, and the frames already taken still become a
        // video.
        if (_videoImages.Count == LengthInFrames || (Input.GetKey(KeyCode.F2) && Input.GetKey(KeyCode.Delete)))
        {
            _isRecording = false;
            Screenshot.MakeVideo(_videoImages.ToArray(), FrameRate, Quality);
            _videoImages.Clear();
            _line.gameObject.SetActive(true);
        }
    }

    void Movement()
    {
        // Shift multiplies speed on press and divides on release, so speed returns to its old
        // value. Ctrl below works the same way with its own ratio.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
        {
            FlySpeed *= AccelerationRatio;
        }

        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
        {
            FlySpeed /= AccelerationRatio;
        }

        if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
        {
            FlySpeed *= SlowDownRatio;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl))
        {
            FlySpeed /= SlowDownRatio;
        }

        if (Input.GetKey(KeyCode.A))
        {
            // Each step moves FlySpeed units per Update in the camera's local axes and is not
            // scaled by deltaTime, so flying still works while the time scale is 0.
            Camera.transform.Translate(Vector3.left * FlySpeed);
        }

        if (Input.GetKey(KeyCode.S))
        {
            Camera.transform.Translate(Vector3.back * FlySpeed);
        }

        if (Input.GetKey(KeyCode.D))
        {
            Camera.transform.Translate(Vector3.right * FlySpeed);
        }

        if (Input.GetKey(KeyCode.W))
        {
            Camera.transform.Translate(Vector3.forward * FlySpeed);
        }

        // When E and Q are both held, only E applies.
        if (Input.GetKey(KeyCode.E))
        {
            Camera.transform.Translate(Vector3.up * FlySpeed);
        }
        else if (Input.GetKey(KeyCode.Q))
        {
            Camera.transform.Translate(Vector3.down * FlySpeed);
        }

        // Yaw and pitch build up from the mouse axes at twice their raw value, and roll is always
        // reset to 0.
        _yaw += 2f * Input.GetAxis("Mouse X");
        _pitch -= 2f * Input.GetAxis("Mouse Y");

        Camera.transform.eulerAngles = new Vector3(_pitch, _yaw, 0f);
    }
}
