/*
 * Shares one mutable static flag, Networking, which starts false.
 */
using UnityEngine;
using Mirror;

public static class MultiplayerManager 
{
    public static bool Networking = false;
}
