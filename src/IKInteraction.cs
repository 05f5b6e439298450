/*
 * Animates a button press. Within 1 unit of this object the player gets a prompt whose callback
 * disables the player's movement and combat components, moves the player to _playerPosition, aims
 * the camera at this object's root and adds an arm IK focus on this transform. FixedUpdate then
 * lerps _button from its starting pose to _endPos over _completionTime × 60 fixed steps.
 * EndInteraction then enables the components again, snaps the button back and removes the arm IK
 * entry. No prompt is offered while a press is running.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class IKInteraction : MonoBehaviour
{
    [SerializeField] private Transform _button;
    [SerializeField] private Transform _endPos;
    [SerializeField] private Transform _playerPosition;
    [SerializeField] private float     _completionTime;

    private                  bool       _interaction;
    private                  Vector3    _originalPos;
    private                  Quaternion _originalRot;
    /// <summary>
    /// Step counter for the press animation; EndInteraction resets it to 0 for the next press.
    /// </summary>
    [SerializeField] private int        _index;

    private void Start()
    {
        // The rest pose is captured once at start, and every press animates from it.
        _originalPos = _button.position;
        _originalRot = _button.rotation;
    }

    private void FixedUpdate()
    {
        if (!_interaction)
        {
            return;
        }
        
        // With _completionTime 2 there are 120 steps: step 60 puts the button halfway, the last
        // lerp uses 119/120, and then EndInteraction snaps the button back to its start.
        _button.transform.position = Vector3.Lerp(_originalPos, _endPos.position, _index / (_completionTime * 60));
        _button.transform.rotation = Quaternion.Lerp(_originalRot, _endPos.rotation, _index / (_completionTime * 60));

        _index++;
        
        if (_index < _completionTime * 60)
        {
            return;
        }
        
        EndInteraction();
    }

    void Update()
    {        
        if (UserCombat.Player == null)
        {
            return;
        }

        if (_interaction)
        {
            return;
        }

        if (Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 1f)
        {
            HelpText.Add(new Prompt
            {
                Author = this,
                Text = $"Press {KeyBind.Interaction} to press the button.",
                Callback = () =>
                {
                    _interaction = true;
                    // Movement and combat are switched off before the player is placed, so nothing
                    // drives the player while the button moves.
                    UserCombat.Player.GetComponent<CharacterController>().enabled = false;
                    UserCombat.Player.GetComponent<UserCombat>().enabled = false;
                    UserCombat.Player.GetComponent<FirstPersonController>().enabled = false;
                    UserCombat.Player.transform.position = _playerPosition.position;
                    UserCombat.Player.transform.rotation = _playerPosition.rotation;
                    UserCombat.Player.GetComponentInChildren<Camera>().transform.LookAt(transform.root);
                    
                    UserCombat.Singleton.ArmIK.Add(new ArmIKProfile
                    {
                        Author = this,
                        Focus = transform,
                        Priority = 1
                    });

                    HelpText.Remove(this);
                }
            });
        }
        else
        {
            HelpText.Remove(this);
        }
    }

    private void EndInteraction()
    {
        _interaction = false;
        UserCombat.Player.GetComponent<CharacterController>().enabled = true;
        UserCombat.Player.GetComponent<UserCombat>().enabled = true;
        UserCombat.Player.GetComponent<FirstPersonController>().enabled = true;
        _index = 0;
        _button.position = _originalPos;
        _button.rotation = _originalRot;
        
        UserCombat.Singleton.ArmIK.Remove(this);
    }
}
