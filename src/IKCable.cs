/*
 * Lets the player pull a cable. Within 2 units of this object, a help prompt's callback builds a
 * chain of _length copies of _part, each parented to the previous one, and adds a CCDIK solver on
 * the last link aimed at the player's IK transform. While _interaction is set, each frame
 * retargets the solver to that transform and updates it. Once the last link comes within 1 unit of
 * _end, the target becomes _end and the cable counts as connected, and no prompt is offered after
 * that. Help text is disabled during the pull and enabled again on connecting.
 */
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine;

public class IKCable : MonoBehaviour
{
    [SerializeField] private Transform          _start;
    [SerializeField] private Transform          _end;
    [SerializeField] private GameObject         _part;
    [SerializeField] private int                _length;
    [SerializeField] private List<Transform>    _parts;
    [SerializeField] private CCDIK              _ccdik;

    private bool _interaction;
    private bool _connected;
    
    void Update()
    {
        if (UserCombat.Player == null)
        {
            return;
        }

        // During the pull this branch returns early, so no prompt is added or removed.
        if (_interaction)
        {
            _ccdik.solver.SetIKPosition(FindObjectOfType<CharacterAnimation>().IK.transform.position);
            _ccdik.solver.Update();
            
            // The distance is taken from the last link, where the solver sits, to _end.
            if (Vector3.Distance(_ccdik.transform.position, _end.position) < 1f)
            {
                _ccdik.solver.SetIKPosition(FindObjectOfType<CharacterAnimation>().IK.transform.position);
                
                _ccdik.solver.target = _end;
                _connected = true;
                _interaction = false;
                HelpText.Enabled = true;
            }

            return;
        }

        if (Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 2f && !_connected)
        {
            HelpText.Add(new Prompt
            {
                Author = this,
                Text = $"Press {KeyBind.Interaction} to pull the cable.",
                Callback = () =>
                {
                    _interaction = true;

                    for (var i = 0; i < _length; i++)
                    {
                        if (i == 0)
                        {
                            // The first link sits on _start and keeps its collider; later links
                            // have their MeshCollider disabled.
                            _parts.Add(Instantiate(_part, _start.position, Quaternion.identity, _start).transform);
                            _parts[i].name = $"Part: {i}";
                        }
                        else
                        {
                            // Each link starts a small step behind its parent along
                            // -_start.forward, growing with i: link 3 is placed 0.003 units behind
                            // link 2.
                            _parts.Add(Instantiate(_part, _parts[i - 1].position - _start.forward * i * 0.001f, Quaternion.identity,
                                _parts[i - 1]).transform);
                            _parts[i].GetComponent<MeshCollider>().enabled = false;
                            _parts[i].name = $"Part: {i}";
                            // Resets scale relative to the parent link, so links don't inherit a
                            // growing scale down the chain.
                            _parts[i].localScale = Vector3.one;
                        }
                    }

                    _ccdik = _parts[_parts.Count - 1].gameObject.AddComponent<CCDIK>();
                    _ccdik.solver.SetChain(_parts.ToArray(), _start);

                    for (var i = 0; i < _ccdik.solver.bones.Length; i++)
                    {
                        // Bone weights rise linearly from 0 at the root: with _length 10, bone 5
                        // gets 0.5.
                        _ccdik.solver.bones[i].weight = i / (float) _length;
                    }

                    // A low IK position weight makes the chain follow the hand only partly each
                    // update.
                    _ccdik.solver.IKPositionWeight = 0.075f;
                    _ccdik.solver.target           = FindObjectOfType<CharacterAnimation>().IK.transform;
                    _ccdik.solver.Update();
                    
                    _ccdik.solver.useRotationLimits = false;
                    
                    HelpText.Enabled = false;
                    HelpText.Remove(this);
                }
            });
        }
        else
        {
            HelpText.Remove(this);
        }
    }
}
