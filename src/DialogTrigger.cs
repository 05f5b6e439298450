/*
 * Shows a dialog with its sprite, text and time the first time the player's root object enters
 * this trigger; later entries are ignored because _toggled stays set.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour
{
    [SerializeField] private Sprite _sprite;
    [TextArea, SerializeField] private string _dialog;
    [SerializeField] private float  _time;
    private                  bool   _toggled;

    private void OnTriggerEnter(Collider other)
    {
        if (_toggled)
        {
            return;
        }

        if (other.transform.root.gameObject != UserCombat.Player)
        {
            return;
        }

        Debug.Log("Played entered dialog");
        DialogText.SetDialog(_sprite, _dialog, _time);
        _toggled = true;
    }
}
