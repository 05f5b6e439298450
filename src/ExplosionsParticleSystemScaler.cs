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
	}
}
