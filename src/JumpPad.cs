using BansheeGz.BGSpline.Curve;
using BansheeGz.BGSpline.Components;
using UnityEngine;

/// <summary>
/// Launches the player when a collider whose root is tagged Player enters, then ignores entries for
/// a one-second cooldown. Without a Curve, Fly repeats every 0.01 seconds, calling Jump with Force
/// minus a growing offset. With a Curve, character animation is turned off and Update moves the
/// curve's cursor by the distance fraction _timeLerp. When that reaches 1, animation is turned back
/// on and the curve is reset and hidden.
/// </summary>
public class JumpPad : MonoBehaviour
{
    public LayerMask LayerMask;

    public float Force;
    [Header("Rate of translation, keep this very low.")]
    public float Rate;
    [Header("Leave empty for no curve")]
    public BGCurve Curve;
    [Header("The maximum height that will be reached.")]
    public float PeakHeight;

    private float _timeLerp;
    private bool _cooldown;
    private bool _curveInUse;
    
    void Update()
    {
        if (_curveInUse)
        {
            MoveCursor();
        }
    }

    private void ForcedJump()
    {
        _cooldown = true;
        _timeLerp = 0f;
        // Invoke and InvokeRepeating find Fly and EndCooldown by method name, so renaming those
        // methods stops these calls.
        InvokeRepeating("Fly", 0f, 0.01f);
        Invoke("EndCooldown", 1f);
    }

    private void Fly()
    {
        // Force 5 and Rate 0.5 give jumps of 5, 4.5 and so on down to 0.5, ten calls, after which
        // the repeat is cancelled.
        if ((Force - _timeLerp) <= 0f)
        {
            CancelInvoke("Fly");
            return;
        }
        
        UserCombat.Player.GetComponent<FirstPersonController>().Jump(Force - _timeLerp);
        _timeLerp += Rate;
    }

    private void MoveCursor()
    {
        Debug.Log("Curve in use...");
        var math = Curve.GetComponent<BGCcMath>().Math;
        var cursor = Curve.GetComponent<BGCcCursorObjectTranslate>().Cursor;

        cursor.Distance = Mathf.Lerp(0f, math.GetDistance(), _timeLerp);

        // Progress slows with height above the pad: at the pad's height each step adds Rate, and
        // at PeakHeight or more it adds 0.05 × Rate, since Lerp clamps its fraction.
        _timeLerp += Rate * Mathf.Lerp(1f, 0.05f, Mathf.Abs(transform.position.y - UserCombat.Player.transform.position.y) / PeakHeight);
        
        if (_timeLerp < 1f)
        {
            return;
        }
        
        UserCombat.Singleton.CharacterAnimation.enabled = true;
        
        _timeLerp = 0f;
        _curveInUse = false;
        Curve.enabled = false;
        Curve.gameObject.SetActive(false);
        cursor.Distance = 0f;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.transform.root.CompareTag("Player") || _cooldown)
        {
            return;
        }

        if (Curve == null)
        {
            ForcedJump();
            return;
        }
        else
        {
            Curve.gameObject.SetActive(true);
            Curve.enabled = true;

            UserCombat.Singleton.CharacterAnimation.enabled = false;

            _curveInUse = true;
        }

        // The curve path reaches this cooldown here, while the plain jump sets it inside
        // ForcedJump.
        _cooldown = true;
        
        Invoke("EndCooldown", 1f);
    }

    void EndCooldown()
    {
        _cooldown = false;
    }
}
