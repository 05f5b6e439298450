/*
 * Runs the main menu: a "Press Space to continue" prompt reveals the save selection, a chosen save
 * is stored before the campaign scene loads, and settings swap with the save panel through the
 * PauseMenu on this object.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public string CampaignScene;

    public GameObject LoadGameObject;

    private void Start()
    {
        GetComponent<PauseMenu>().NoLockMouse = true;
        // Escape stays off in the menu and is turned back on by LoadGame before the scene switch.
        PauseMenu.EscapeActive = false;
        
        HelpText.Add(new Prompt
        {
            Author = this
            , AdditionalKeyCodes = new[] { KeyCode.Space }
            , Text ="Press Space to continue..."
            , Callback = () => {
                LoadGameObject.SetActive(true);
                HelpText.Remove(this);
            }
        });
    }

    public void LoadGame(int saveNumber)
    {
        GameSaves.SelectedSaveIndex = saveNumber;
        PauseMenu.EscapeActive = true;
        LoadingScreen.ToggleSceneSwitch(CampaignScene);
    }

    public void Settings()
    {
        Debug.Log("Calling settings...");
        LoadGameObject.SetActive(false);
        GetComponent<PauseMenu>().SettingsMenu();
    }

    public void CloseSettings()
    {
        LoadGameObject.SetActive(true);
        GetComponent<PauseMenu>().Resume();
    }
}
