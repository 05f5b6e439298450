/*
 * Pairs an enemy type with its count within a wave.
 */
using UnityEngine;

[System.Serializable]
public class WaveEnemy
{
    [SerializeField]
    public EnemyType EnemyType;

    [SerializeField]
    public int Amount;
}
