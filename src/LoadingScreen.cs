/*
 * Shows a loading panel and loads a scene asynchronously through a static singleton, filling the
 * progress bar each frame until the load finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField] public GameObject LoadingScreenDisplay;
    [SerializeField] public Image ProgressBar;

    private static LoadingScreen _singleton;

    /// <summary>
    /// ToggleSceneSwitch depends on this, so it must not be called before this object's Start has
    /// run.
    /// </summary>
    private void Start() => _singleton = this;

    public static void ToggleSceneSwitch(string scene)
    {
        if (UserCombat.Singleton) UserCombat.Singleton.HUD.SetActive(false);
        _singleton.StartCoroutine(_singleton.LoadScene(scene));
    }

    private IEnumerator LoadScene(string scene)
    {
        _singleton.LoadingScreenDisplay.SetActive(true);

        var progress = SceneManager.LoadSceneAsync(scene);
        while (!progress.isDone)
        {
            ProgressBar.fillAmount = progress.progress;
            yield return null;
        }
    }
}
