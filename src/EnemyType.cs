/*
 * Three enemy kinds, valued zero to two in declared order.
 */
using UnityEngine;

public enum EnemyType
{
    Stromling,
    Mech,
    Spider
}
