using UnityEngine;

/// <summary>The scenes of the build, by name, as the build settings list them.</summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Main Menu", MainMenuScene.Build);
        Engine.RegisterScene("Campaign", CampaignScene.Build);
        // The boss scenes: the campaign's player, HUD and menus with their boss ahead.
        Engine.RegisterScene("Mech Boss", () =>
        {
            BossScene();
            CampaignScene.MechBoss(new Vector3(0, 0, 20), "Spider Boss");
        });
        Engine.RegisterScene("Spider Boss", () =>
        {
            BossScene();
            CampaignScene.SpiderBoss(new Vector3(0, 0, 15));
        });
    }

    /// <summary>A play scene without upgrade stations, so nothing else hides the upgrade display.</summary>
    private static void BossScene()
    {
        CampaignScene.PlayScene();
        GameObject.FindGameObjectWithTag("UpgradeDisplay").SetActive(false);
    }
}
