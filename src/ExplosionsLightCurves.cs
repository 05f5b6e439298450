/*
 * Plays a light's intensity along an animation curve from each enable, stretched over
 * GraphTimeMultiplier seconds and scaled by GraphIntensityMultiplier.
 */
using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour
{
	public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float GraphTimeMultiplier = 1;
	public float GraphIntensityMultiplier = 1;
	private bool canUpdate;
	private float startTime;
	private Light lightSource;
	
	private void Awake()
	{
		lightSource = GetComponent<Light>();
		lightSource.intensity = LightCurve.Evaluate(0);
	}
	
	private void OnEnable()
	{
		startTime = Time.time;
		canUpdate = true;
	}
	
	private void Update()
	{
		var currentTime = Time.time - startTime;
		if (canUpdate) {
			// With GraphTimeMultiplier 2, one second in reads the curve at 0.5.
			var intensity = LightCurve.Evaluate(currentTime / GraphTimeMultiplier) * GraphIntensityMultiplier;
			lightSource.intensity = intensity;
		}
		// Updates stop once the span has passed, but the frame that crosses it still sets its
		// value.
		if (currentTime >= GraphTimeMultiplier) {
			canUpdate = false;
		}
	}
}
