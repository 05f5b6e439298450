/*
 * Sets IsConnected and adds itself to a BuildBrick's Connections when that brick enters this
 * trigger, reversing both on exit.
 */
using UnityEngine;

public class BrickConnection : MonoBehaviour
{
    public bool IsConnected;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.GetComponent<BuildBrick>()) return;

        IsConnected = true;
        other.GetComponent<BuildBrick>().Connections.Add(this);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.GetComponent<BuildBrick>()) return;

        IsConnected = false;
        other.GetComponent<BuildBrick>().Connections.Remove(this);
    }
}
