/*
 * Lets the player carry and place the bricks of a BuildArea once that area is Building. Each frame
 * a brick freezes its Rigidbody while carried or while seated under a BrickConnection, and shows a
 * pick-up or drop prompt when the player is within PickupRadius. Only the brick nearest the player
 * among Area.Bricks reacts to the interaction key. Picking up hides the player's weapon and holds
 * the brick under the main camera at an offset of Distance. Dropping snaps it to the nearest entry
 * in Connections, or unparents it when there is none, and the weapon comes back once no brick of
 * the area is carried.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildBrick : MonoBehaviour
{
    public float                         PickupRadius = 1;
    public float                         Distance     = 1;
    public readonly List<BrickConnection> Connections  = new List<BrickConnection>();

    public BuildArea Area;
    public bool IsPickedUp;
    private bool _isConnecting;

    
    void Update()
    {
        // Constraints are rewritten every frame, so dropping unfreezes a loose brick, while one
        // parented under a BrickConnection stays frozen even when not carried.
        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().constraints = IsPickedUp ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None;

            if (transform.parent != null && transform.GetComponentInParent<BrickConnection>() != null)
            {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            }
        }
            
        var player = GameObject.FindGameObjectWithTag("Player");
        
        // Area must be assigned before this runs; until the area is Building, bricks only update
        // their constraints.
        if(player == null || !Area.Building)
        {
            return;
        }

        if(GameObject.FindGameObjectWithTag("PressE") != null)
        {
            if (Vector3.Distance(transform.position, player.transform.position) > PickupRadius)
            {
                HelpText.Remove(this);
            }
            else
            {
                HelpText.Add(new Prompt
                {
                    Author = this,
                    Text   = IsPickedUp ? $"Press {KeyBind.Interaction} to drop brick." : $"Press {KeyBind.Interaction} to pick up brick."
                });
            }
        }
        
        // The first brick seeds target and only a strictly closer one replaces it, so ties go to
        // the earlier entry. With bricks at 3 and 2 units from the player, the second becomes
        // target and only it reads the key below.
        BuildBrick target = null;
        
        foreach (var brick in Area.Bricks)
        {
            if (target == null)
            {
                target = brick;
            }

            if (Vector3.Distance(brick.transform.position, player.transform.position) < Vector3.Distance(target.transform.position, player.transform.position))
            {
                target = brick;
            }
        }

        if (target != this)
        {
            return;
        }
        
        if (Vector3.Distance(transform.position, player.transform.position) > PickupRadius || !Input.GetKeyDown(KeyBind.Interaction))
        {
            return;
        }

        // The same key press toggles between carrying and dropping.
        IsPickedUp = !IsPickedUp;
        
        if (!IsPickedUp)
        {
            // Same nearest search as above, measured from this brick rather than from the player.
            BrickConnection connection = null;

            foreach (var conn in Connections)
            {
                if (connection == null)
                {
                    connection = conn;
                }

                if (Vector3.Distance(conn.transform.position, transform.position) < Vector3.Distance(connection.transform.position, transform.position))
                {
                    connection = conn;
                }
            }

            if (connection != null)
            {
                if (!_isConnecting)
                {
                    return;
                }
                
                // Parenting first and then zeroing localPosition puts the brick exactly on the
                // connection's origin; rotation is copied in world space.
                transform.parent = connection.transform;
                transform.localPosition   = Vector3.zero;
                transform.rotation        = connection.transform.rotation;
                
                _isConnecting = false;
            }
            else
            {
                transform.parent = null;
            }

            // The weapon stays hidden while any other brick of this area is still carried.
            if (Area.Bricks.Any((brick) => brick.IsPickedUp))
            {
                return;
            }
            
            player.GetComponent<UserCombat>().HideWeapon = false;
        }
        else
        {
            transform.parent = null;
            // Marks this carry as one that may seat onto a connection when dropped.
            _isConnecting = true;

            player.GetComponent<UserCombat>().HideWeapon = true;
            
            // Local position and rotation are reset under the camera before the offset, so the
            // brick's pose comes from the camera alone and not from where it lay.
            transform.parent = Camera.main.transform;
            transform.localPosition   = Vector3.zero;
            transform.rotation        = Quaternion.identity;
            transform.Translate(Camera.main.transform.forward * Distance);
            transform.LookAt(Camera.main.transform);
        }
    }
}
