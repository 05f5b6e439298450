/*
 * Marks an object for GameSaves; Forget leaves it out, and TemplateId chooses its prefab on
 * reload.
 */
using UnityEngine;

public class SaveIdentity : MonoBehaviour {
    public bool Forget;
    public string SelectedTemplate;
    public byte TemplateId;
}
