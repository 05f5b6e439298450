/*
 * Runs a three-phase boss fight, with `_phase` chosen in `Update` and only ever incremented. Phase
 * 0 faces the player and attacks until health falls to `HealthOnTransitions1`. Phase 1 spawns ads,
 * fires ranged blasts, and advances once every ad is destroyed. Phase 2 spawns rocks, attacks as
 * in phase 0, and destroys the boss once every rock is gone. Attacks are gated by boolean
 * cooldowns that `Invoke` timers clear later, and `_spawnBuffer` is shared by the last two phases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SpiderAI : MonoBehaviour
{
    [Tooltip("Object that is used for knockback attack.")] [SerializeField] public Transform FacePlayer;
    [Tooltip("Object that is used for knockback attack.")] [SerializeField] public Transform FireFrom;
    [Tooltip("The distance at which the boss will start to attack the player with a melee attack.")] [SerializeField] public float MeleeDistance;
    [Tooltip("The range blast object. Used for range attack and range sweep.")] [SerializeField] public GameObject Blast;
    [Tooltip("When the boss with switch phase to phase 2.")]
    [SerializeField]
    public float HealthOnTransitions1;
    [Tooltip("When the boss with switch phase to phase 3.")]
    [SerializeField]
    public float HealthOnTransitions2;
    [Tooltip("Where ads spawn in phase 2.")] [SerializeField] public List<Vector3> SpawnAdsLocations;
    [Tooltip("Where ads spawn in phase 2.")]
    [SerializeField]
    public List<Vector3> SpawnRocksLocations;
    [Tooltip("The rock that spawns during phase 3 that the play must destroy.")] [SerializeField] public GameObject Rock;
    private int _phase;
    private bool _meleeCooldown;
    private bool _rangeCooldown;
    private bool _sweepCooldown;
    private bool _initPhase2;
    private bool _initPhase3;
    private NavMeshAgent _agent;
    /// <summary>
    /// Looks up the Player-tagged object on every read, so a Player-tagged object must exist
    /// whenever a phase checks melee range.
    /// </summary>
    private bool InMeleeRange => Vector3.Distance(GameObject.FindGameObjectWithTag("Player").transform.position, transform.position) <=
                                 MeleeDistance;
    
    /// <summary>
    /// Holds the ads in phase 1 and then the rocks in phase 2. Destroyed entries compare equal to
    /// null through Unity's overloaded `==`, which is how both phases tell that everything is gone.
    /// </summary>
    private readonly List<GameObject> _spawnBuffer = new List<GameObject>();

    private void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        // Starting with the sweep on cooldown delays the first sweep until 10 seconds after Start.
        _sweepCooldown = true;
        Invoke(nameof(EndRangeSweepCooldown), 10);
    }

    private void Update()
    {
        FacePlayer.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        FireFrom.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        // `_phase` values 0, 1 and 2 map to Phase1 to Phase3, and any other value throws on every
        // frame.
        switch (_phase)
        {
            case 0:
                Phase1();
                return;
            case 1:
                Phase2();
                return;
            case 2:
                Phase3();
                return;
        }
        throw new System.Exception("Invalid Boss Phase.");
    }

    private void Phase1()
    {
        LookAtPlayer();
        // At most one attack starts per frame, in priority order: sweep, then melee, then ranged.
        // While melee is cooling down in range, ranged blasts still fire.
        if (!_sweepCooldown) RangeSweep();
        else if (InMeleeRange && !_meleeCooldown) MeleeAttack();
        else if (!_rangeCooldown) RangeAttack();
        // The check runs after the attack. With a threshold of 500, health at 480 switches to
        // phase 1, which starts on the next frame.
        if (GetComponent<EntityHealth>().Health <= HealthOnTransitions1) _phase++;
    }

    private void Phase2()
    {
        if(!_initPhase2)
        {
            _initPhase2 = true;
            var waveManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<WaveManager>();
            foreach (var location in SpawnAdsLocations) _spawnBuffer.Add(Instantiate(WaveManager.Stromling, location, Quaternion.identity));
        }
        if (!_rangeCooldown) RangeAttack();
        // If `SpawnAdsLocations` is empty, the buffer stays empty and the boss never leaves this
        // phase.
        if (_spawnBuffer.Count == 0) return;
        foreach (var ads in _spawnBuffer) if (ads != null) return;
        // Clearing the buffer here leaves only rocks in it for phase 2.
        _spawnBuffer.Clear();
        _phase++;
    }

    private void Phase3()
    {
        if (!_initPhase3)
        {
            _initPhase3 = true;
            foreach (var location in SpawnRocksLocations) _spawnBuffer.Add(Instantiate(Rock, location, Quaternion.identity));
        }
        if (!_sweepCooldown) RangeSweep();
        else if (InMeleeRange && !_meleeCooldown) MeleeAttack();
        else if (!_rangeCooldown) RangeAttack();
        // There is no empty-buffer guard here, so with no rock locations `Death` runs on the first
        // phase 2 frame.
        foreach (var rock in _spawnBuffer) if (rock != null) return;
        Death();
    }

    private void MeleeAttack()
    {
        // Only starts a 3-second cooldown; while it runs, the ranged branch can fire instead.
        _meleeCooldown = true;
        Invoke(nameof(EndMeleeCooldown), 3);
    }

    private void RangeAttack()
    {
        _rangeCooldown = true;
        Invoke(nameof(EndRangeCooldown), 2);
        var blast = Instantiate(Blast, FireFrom.position, FireFrom.rotation);
        // The blast is pushed along its forward axis and removed after 5 seconds whether or not it
        // hit anything.
        blast.GetComponent<Rigidbody>().AddForce(blast.transform.forward * 400);
        Destroy(blast, 5);
    }

    private void RangeSweep()
    {
        _sweepCooldown = true;
        _rangeCooldown = true;
        // The pending `EndRangeCooldown` from a normal blast is cancelled, so ranged attacks
        // resume 7 seconds after the sweep starts. The bolts fire at 0, 0.5, and so on up to 4.5
        // seconds.
        CancelInvoke(nameof(EndRangeCooldown));
        Invoke(nameof(EndRangeCooldown), 7);
        // The next sweep becomes available 25 seconds after this one starts.
        Invoke(nameof(EndRangeSweepCooldown), 25);
        for (var i = 0; i < 10; i++) Invoke(nameof(FireSweepBolt), i * 0.5f);
    }

    private void LookAtPlayer()
    {
        // Copies only the yaw of `FacePlayer` onto the body, keeping pitch and roll. The agent is
        // off during the write and back on afterwards.
        _agent.enabled = false;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, FacePlayer.eulerAngles.y, transform.eulerAngles.z);
        _agent.enabled = true;
    }

    private void Death() => Destroy(gameObject);
    
    private void FireSweepBolt()
    {
        var blast = Instantiate(Blast, FireFrom.position, FireFrom.rotation);
        // The integer `Random.Range` excludes its maximum, so each bolt turns by a whole number of
        // degrees from -45 to 44.
        blast.transform.eulerAngles = new Vector3(blast.transform.eulerAngles.x, blast.transform.eulerAngles.y + Random.Range(-45, 45), blast.transform.eulerAngles.z);
        blast.GetComponent<Rigidbody>().AddForce(blast.transform.forward * 400);
        Destroy(blast, 5);
    }

    private void EndMeleeCooldown() => _meleeCooldown = false;
    private void EndRangeCooldown() => _rangeCooldown = false;
    private void EndRangeSweepCooldown() => _sweepCooldown = false;
}
