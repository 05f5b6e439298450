using UnityEngine;

/// <summary>
/// Plays the object's sounds at the saved effects volume.
/// </summary>
public class AudioVolume : MonoBehaviour
{
    private void Start()
    {
        var volume = float.Parse(GameSettings.GetSetting(GameSettings.EffectSound));
        foreach (var source in GetComponentsInChildren<AudioSource>())
        {
            source.volume = volume;
        }
    }
}
