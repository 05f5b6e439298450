using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the player's camera when hit.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private Vector3 _rest;

    private void Awake()
    {
        // The rest position is taken once, so a shake stopped halfway and restarted still returns
        // here.
        _rest = transform.localPosition;
    }

    /// <summary>
    /// Moves the local position by a random offset of up to magnitude, a new one every interval
    /// seconds, for duration seconds, then puts it back.
    /// </summary>
    public IEnumerator Shake(float duration, float magnitude, float interval)
    {
        for (var elapsed = 0f; elapsed < duration; elapsed += interval)
        {
            transform.localPosition = _rest + Random.insideUnitSphere * magnitude;
            yield return new WaitForSeconds(interval);
        }

        transform.localPosition = _rest;
    }
}
