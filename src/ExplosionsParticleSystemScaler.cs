using UnityEngine;

/// <summary>
/// Runs in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class ExplosionsParticleSystemScaler : MonoBehaviour 
{
	public float particlesScale = 1;
	private float oldScale = 0;
	
	private void Start () 
	{
		// Records the scale at start.
		oldScale = particlesScale;
	}
	
	private void Update () 
	{
		if (particlesScale == oldScale) return;
		// Scales the child particle systems by the change since the recorded scale.
		foreach (var system in GetComponentsInChildren<ParticleSystem>())
			system.transform.localScale *= particlesScale / oldScale;
		oldScale = particlesScale;
	}
}
