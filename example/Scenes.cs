using UnityEngine;

/// <summary>The scenes of the build, by name, as the build settings list them.</summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Main Menu", MainMenuScene.Build);
        Engine.RegisterScene("Campaign", CampaignScene.Build);
    }
}
