/*
 * Inspector data linking one game setting to its named option values, each with its own UI button.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameSettings;

public class SettingsButton : MonoBehaviour
{
    [SerializeField] public SettingEnum Setting;
    [SerializeField] public SettingOption[] Options;

    /// <summary>
    /// Serializable so Unity can save and edit the Options array in the inspector.
    /// </summary>
    [System.Serializable]
    public struct SettingOption
    {
        [SerializeField] public string ValueName;
        [SerializeField] public Button Button;
    }
}
