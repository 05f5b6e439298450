/*
 * Inspector-serializable wave: the enemy entries to spawn, plus a cap on simultaneous spawns.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
    [SerializeField]
    public List<WaveEnemy> Enemies;

    [Tooltip("The Maximum amount of enemies that can be spawned at once.")]
    [SerializeField]
    public uint MaxEnemies;
}
