/*
 * Each frame, looks up a DiscordController on this object and discards the result.
 */
using UnityEngine;

public class DiscordRichPresets : MonoBehaviour {
	public void Update() {
		GetComponent<DiscordController>();
	}
}
