using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its waves in order at its spawn points; a wave starts once every enemy of the previous one is
/// dead.
/// </summary>
public class WaveManager : MonoBehaviour
{
    /// <summary>
    /// GameSaver's "Stromling" template, set in Start.
    /// </summary>
    public static GameObject Stromling;

    public List<Wave> Waves = new List<Wave>();
    /// <summary>
    /// Used in turn, one spawn each.
    /// </summary>
    public Transform[] SpawnPoints;

    private int _wave;
    private int _spawnPoint;
    private readonly Queue<EnemyType> _toSpawn = new Queue<EnemyType>();
    private readonly List<GameObject> _alive = new List<GameObject>();

    private void Start()
    {
        Stromling = GameSaver.TemplatesName["Stromling"];
    }

    private void Update()
    {
        // Dead enemies are destroyed, so they read as null here.
        _alive.RemoveAll(enemy => !enemy);
        if (_toSpawn.Count == 0 && _alive.Count == 0)
        {
            if (_wave == Waves.Count) return;
            foreach (var waveEnemy in Waves[_wave].Enemies)
                for (var i = 0; i < waveEnemy.Amount; i++) _toSpawn.Enqueue(waveEnemy.EnemyType);
            _wave++;
        }

        // Templates are named after the enemy type: "Stromling", "Mech", "Spider".
        while (_toSpawn.Count > 0 && _alive.Count < Waves[_wave - 1].MaxEnemies)
        {
            var spawnPoint = SpawnPoints[_spawnPoint++ % SpawnPoints.Length];
            var enemy = Instantiate(GameSaver.TemplatesName[_toSpawn.Dequeue().ToString()], spawnPoint.position, spawnPoint.rotation);
            // Left out of saves: the waves aren't saved, so a load starts them over.
            enemy.GetComponent<SaveIdentity>().Forget = true;
            _alive.Add(enemy);
        }
    }
}
