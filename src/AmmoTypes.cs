using System;
using UnityEngine;

/// <summary>
/// Enum style which describes the type of ammo which is 
/// able to be consunmed by a particular gun and is also 
/// present in r.e.a.d.i.u.s's ammo pack.
/// </summary>
public enum AmmoTypes
{
    /// <summary>
    /// Listed first, so default(AmmoTypes) and any unset field read as None.
    /// </summary>
    None,
    Shotgun,
    Laser,
    Sniper
}
