/*
 * Defines a spherical build zone of Radius around this object, drawn as a faint cyan sphere while
 * selected in the editor. While not building, and only when an object tagged PressE exists, it
 * adds its help prompt when the player is inside the radius and removes it when outside. Pressing
 * the interaction key inside sets Building, after which BuildLoop runs every frame. Drawing the
 * gizmo also sets Area on every listed brick to this area.
 */
using UnityEngine;

public class BuildArea : MonoBehaviour
{
    public float               Radius;
    public bool                Building;
    public BuildBrick[] Bricks = new BuildBrick[] {};

    
    void           OnDrawGizmosSelected()
    {
        foreach (var brick in Bricks)
        {
            brick.Area = this;
        }
        
        Gizmos.color = new Color(0, 1, 1, .08f);
        Gizmos.DrawSphere(transform.position, Radius);
    }

    void Update()
    {
        if (Building)
        {
            BuildLoop();
        }
        
        var player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            return;
        }

        if (!Building)
        {
            if(GameObject.FindGameObjectWithTag("PressE") != null)
            {
                if (Vector3.Distance(transform.position, player.transform.position) > Radius)
                {
                    HelpText.Remove(this);
                }
                else
                {
                    HelpText.Add(new Prompt
                    {
                        Author = this,
                        Text   = $"Press {KeyBind.Interaction} to enter build area."
                    });
                }
            }
        }
        else
        {
            HelpText.Remove(this);
        }

        // Entering needs the player within Radius and the key pressed down in this same frame;
        // nothing here clears Building again.
        if (Vector3.Distance(transform.position, player.transform.position) > Radius || !Input.GetKeyDown(KeyBind.Interaction))
        {
            return;
        }

        Building = true;
    }

    void BuildLoop() { }
}
