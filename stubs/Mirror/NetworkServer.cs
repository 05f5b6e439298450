// Stand-in for Mirror.NetworkServer (Mirror networking): local only; Spawn just records the object in Spawned.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static readonly List<GameObject> Spawned = new List<GameObject>();
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null) => Spawned.Add(obj);
    }
}
