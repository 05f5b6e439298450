/*
 * Drives a post-processing volume's weight from the player's missing health, 0 at full and 1 at
 * none. Critical starts a flash factor that decays by 0.02 per physics step and scales the weight
 * up to fourfold: at half health a fresh flash gives 2, easing back to 0.5 over 50 steps.
 */
using UnityEngine;

public class HealthIndicator : MonoBehaviour
{
    public UnityEngine.Rendering.PostProcessing.PostProcessVolume PpVolume;

    public static void Critical()
    {
        _criticalLerp = 1;
    }

    private static             EntityHealth PlayerHealth => UserCombat.Singleton.Health;
    private static             float        _criticalLerp;

    private void FixedUpdate()
    {
        if (!UserCombat.Player || !PpVolume)
        {
            return;
        }

        if (!PlayerHealth)
        {
            return;
        }
        
        var perc = 1 - (PlayerHealth.Health / PlayerHealth.MaxHealth);

        if (_criticalLerp <= 0)
        {
            _criticalLerp = 0;
        }
        else
        {
            _criticalLerp -= 0.02f;
        }
        
        PpVolume.weight = Mathf.Lerp(perc, perc * 4, _criticalLerp);
    }
}
