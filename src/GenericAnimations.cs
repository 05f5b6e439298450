/*
 * Sets walking and running animator flags from the parent NavMeshAgent's speed and motion, and
 * once the parent's health reaches zero, calls DropPickups, releases Parts, pushes their
 * rigidbodies apart and destroys the whole root.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class GenericAnimations : Smashable
{
    private static readonly int Walking = Animator.StringToHash("Walking");
    private static readonly int Running = Animator.StringToHash("Running");
    private Animator _animator;
    private NavMeshAgent _agent;
    private EntityHealth _health;
    private GenericAI _ai;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _agent = GetComponentInParent<NavMeshAgent>();
        _health = GetComponentInParent<EntityHealth>();
        _ai = GetComponentInParent<GenericAI>();
    }

    void Update()
    {
        _animator.SetBool(Walking, _agent.speed >= 0.1f && _agent.velocity != Vector3.zero);
        // Speed 1.5 from GenericAI.MoveToward sets both flags; wandering at speed 1 sets only
        // Walking.
        _animator.SetBool(Running, _agent.speed >= 1.4f && _agent.velocity != Vector3.zero);
        if (_health._health <= 0)
            Smash();
    }

    public override void Smash()
    {
        DropPickups(3);
        Parts.SetActive(true);
        // Unparenting lets Parts outlive the root, which is destroyed at the end of Smash.
        Parts.transform.parent = null;
        foreach (var part in Parts.GetComponentsInChildren<Transform>())
        {
            Destroy(part.gameObject, UnityEngine.Random.Range(10, 20));
            var rb = part.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Face is turned toward each part, so the first push points from Face to that
                // part.
                _ai.Face.LookAt(rb.transform);
                rb.AddForce(_ai.Face.forward * 150f);
                rb.AddForce(-transform.forward * 150f);
                rb.AddForce(UnityEngine.Random.insideUnitSphere * 150f);
            }
        }
        Destroy(Parts, 20);
        Destroy(transform.root.gameObject);
    }
}
