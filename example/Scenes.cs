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
            CampaignScene.PlayScene();
            CampaignScene.MechBoss(new Vector3(0, 0, 20), "Spider Boss");
        });
        Engine.RegisterScene("Spider Boss", () =>
        {
            CampaignScene.PlayScene();
            CampaignScene.SpiderBoss(new Vector3(0, 0, 15));
        });
    }
}
