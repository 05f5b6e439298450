/*
 * Marks its mech's animations as a boss's, which turns off their normal hit and death handling,
 * and registers its health as the objective target. While the minion cooldown is clear, Update
 * starts a cycle: target-point agents are placed around the player, later hidden, and then minions
 * spawn at those points. The cooldown reopens 30 s after the last spawn. At zero health a
 * finishing prompt appears within 3 units, and it switches to _toScene 6 s after use.
 */
using Mirror;
using UnityEngine;
using UnityEngine.AI;

public class MechBoss : MonoBehaviour
{
    [SerializeField] private string _toScene;
    private EntityHealth _health;
    [SerializeField] private GameObject _gloryKillObject;

    [SerializeField] private Transform[] _lightnings;
    [SerializeField] private NavMeshAgent[] _targetPoints;
    private bool _minionCooldown;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<MechAnimations>().BossAnimations = true;
        _health = GetComponent<EntityHealth>();
        ObjectiveStatus.TargetHealth = _health;
    }

    // Update is called once per frame
    void Update()
    {
        if (_health._health <= 0)
        {
            FinishingMove();
        }

        // TargetLightning sets the flag before its first yield, so the coroutine is started only
        // once per cycle.
        if (!_minionCooldown)
        {
            StartCoroutine(TargetLightning());
        }
    }

    void FinishingMove()
    {
        if (Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 3)
        {
            HelpText.Add(new Prompt()
            {
                Text = $"Press {KeyBind.Interaction} to finish it!",
                Author = this,
                Callback = () =>
                {
                    _gloryKillObject.transform.parent = null;
                    _gloryKillObject.SetActive(true);
                    UserCombat.Singleton.enabled = false;
                    UserCombat.Player.SetActive(false);
                    UserCombat.Singleton.Health.Immune = true;
                    gameObject.SetActive(false);
                    Invoke(nameof(SwitchScene), 6);
                }
            });
        }
        else
        {
            HelpText.Remove(this);
        }
    }

    private System.Collections.IEnumerator TargetLightning()
    {
        _minionCooldown = true;
        foreach (var target in _targetPoints)
        {
            target.gameObject.SetActive(true);
            // Each point is placed at the boss's height, offset 1 to 5 units in positive x and z
            // from the player, then sent toward the player. The points start 0.5 s apart.
            target.Warp(new Vector3()
            {
                x = UserCombat.Player.transform.position.x + Random.Range(1f, 5f),
                y = transform.position.y,
                z = UserCombat.Player.transform.position.z + Random.Range(1f, 5f),
            });
            target.destination = UserCombat.Player.transform.position;
            // ReSharper disable once Unity.InefficientPropertyAccess
            yield return new WaitForSeconds(0.5f);
        }

        // This wait uses real time, so time scale does not shorten it.
        yield return new WaitForSecondsRealtime(3);

        foreach (var target in _targetPoints)
        {
            target.gameObject.SetActive(false);
        }

        StartCoroutine(SpawnMinion());
    }

    private System.Collections.IEnumerator SpawnMinion()
    {
        // Uses the first four target points, so _targetPoints needs at least four entries. Spawns
        // are 0.5 to 1 s apart, and a player within 1 unit of a spawn takes 30 damage.
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 1));
            var minion = Instantiate(GameSaver.TemplatesName["Stromling"], _targetPoints[i].transform.position, _targetPoints[i].transform.rotation);
            if (Vector3.Distance(minion.transform.position, UserCombat.Singleton.transform.position) <= 1)
            {
                UserCombat.Singleton.Health.Damage(30);
            }
        }
    
        yield return new WaitForSeconds(30);
        _minionCooldown = false;
    }

    void SwitchScene()
    {
        LoadingScreen.ToggleSceneSwitch(_toScene);
    }
}
