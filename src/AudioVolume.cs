using System.Globalization;
using UnityEngine;

/// <summary>
/// Sets the audio sources on the object and under it to the saved effects volume.
/// </summary>
public class AudioVolume : MonoBehaviour
{
    private void Start()
    {
        var volume = float.Parse(GameSettings.GetSetting(GameSettings.EffectSound), CultureInfo.InvariantCulture);
        foreach (var source in GetComponentsInChildren<AudioSource>())
        {
            source.volume = volume;
        }
    }
}
