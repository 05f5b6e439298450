using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using static SceneKit;

/// <summary>
/// "Main Menu": the title prompt, then the save slots (Slot1..Slot4, Settings, QuitGame) and the settings pages.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        var canvas = Obj("Canvas").transform;
        var menus = Obj("Menus", canvas);
        var main = menus.AddComponent<MainMenu>();
        main.CampaignScene = "Campaign";
        var pause = MenuParts.PauseMenu(menus, main.CloseSettings);
        // The title keeps the menu up with no page open until Settings opens one.
        pause.Menu.SetActive(true);
        pause.MainMenu.SetActive(false);

        var slots = main.LoadGameObject = Obj("SaveSlots", menus.transform);
        slots.SetActive(false);
        for (var i = 1; i <= 4; i++)
        {
            var slot = i;
            MenuParts.Button($"Slot{slot}", slots, () => main.LoadGame(slot));
        }
        MenuParts.Button("Settings", slots, main.Settings);
        MenuParts.Button("QuitGame", slots, pause.Quit);
        MenuParts.LoadingScreen(canvas);
        MenuParts.HelpLabel(canvas);

        // The view behind the menu: a player (prompts show by their distance to it; the FOV slider and the
        // anti-aliasing option reach its camera) with the objects its Start looks up.
        var player = Obj("Player", null, "Player", new Vector3(0, 1, 0));
        var combat = player.AddComponent<UserCombat>();
        combat.HUD = Obj("HUD", canvas);
        Obj("CrossHair", combat.HUD.transform, "CrossHair").AddComponent<RectTransform>();
        var view = Obj("Main Camera", player.transform, "MainCamera");
        view.AddComponent<Camera>();
        view.AddComponent<AudioListener>();
        view.AddComponent<PostProcessLayer>();
        Obj("SceneManager", null, "SceneManager");
        MenuParts.GraphicsTargets();
    }
}
