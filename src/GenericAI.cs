/*
 * Moves a NavMeshAgent toward Target at speed 1.5 when one is set, and otherwise wanders to random
 * nearby points at speed 1, pausing between picks.
 */
using UnityEngine;
using UnityEngine.AI;

public class GenericAI : MonoBehaviour
{
    public Transform Target;
    public Transform Face;
    private NavMeshAgent _agent;
    private bool _strallCooldown = false;
    
    
    void Start() => _agent = GetComponent<NavMeshAgent>();

    void Update() => PathFind();

    private void PathFind()
    {
        if (!Target)
        {
            WalkAround();
        }
        else
            MoveToward();
    }

    void MoveToward()
    {
        _agent.isStopped = false;
        _agent.speed = 1.5f;
        _agent.destination = Target.position;
    }


    void WalkAround()
    {
        // The cooldown, cleared by EndStallCooldown after 1 to 4 seconds, allows only one new
        // wander destination per wait.
        if (_strallCooldown)
            return;
        _strallCooldown = true;
        Invoke("EndStallCooldown", Random.Range(1, 5));
        _agent.isStopped = false;
        _agent.speed = 1f;
        var path = new NavMeshPath();
        // Integer Random.Range excludes its max, so each offset is a whole number from -3 to 2.
        var randomDest = new Vector3(Random.Range(-3, 3), 0, Random.Range(-3, 3));
        var agentPos = transform.position;
        _agent.CalculatePath(agentPos + randomDest, path);
        _agent.destination = agentPos + randomDest;
    }

    private void EndStallCooldown() => _strallCooldown = false;
}
