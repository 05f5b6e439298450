/*
 * Keeps one static Beacon slot that any code can read or replace.
 */
using UnityEngine;

public static class Objective
{
    public static Beacon ActiveObjective;
}
