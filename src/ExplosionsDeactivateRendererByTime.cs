/*
 * Shows the object's renderer each time it is enabled, then hides it again after TimeDelay
 * seconds.
 */
using UnityEngine;

public class ExplosionsDeactivateRendererByTime : MonoBehaviour
{
	public float TimeDelay = 1.0f;
	private Renderer rend;

	void Awake()
	{
		rend = GetComponent<Renderer>();
	}
	
	void DeactivateRenderer()
	{
		rend.enabled = false;
	}
	
	void OnEnable()
	{
		rend.enabled = true;
		Invoke("DeactivateRenderer", TimeDelay);
	}
}
