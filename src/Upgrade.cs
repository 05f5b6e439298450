/*
 * Shows an interaction prompt while the player is within 1.5 units. Accepting the prompt pauses
 * time, frees the cursor, disables combat and movement, and registers this object as
 * UserCombat.UpgradeObject. While the upgrade is in use, keys 1 to 3 apply upgrades through
 * UserCombat, and StopUsing restores the paused state. A static display object, found once by tag,
 * is shown whenever any Upgrade instance is in use.
 */
using System.Linq;
using UnityEngine;

public class Upgrade : MonoBehaviour {
    private bool _used;
    private static GameObject _upgradeDisplay;
    private GameObject _player;

    public void StopUsing() {
        _used = false;
        // The check runs over all instances, so the display stays visible while another Upgrade is
        // still in use.
        _upgradeDisplay.SetActive(FindObjectsOfType<Upgrade>().Any(p => p._used));
        Time.timeScale = 1f;
        FindObjectOfType<PauseMenu>().NoLockMouse = false;
        _player.GetComponent<UserCombat>().enabled = true;
        _player.GetComponent<FirstPersonController>().enabled = true;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Start() {
        // Only the first instance to start looks up the tagged display and hides it; later
        // instances reuse the static reference.
        if (_upgradeDisplay == null) {
            _upgradeDisplay = GameObject.FindGameObjectWithTag("UpgradeDisplay");
            _upgradeDisplay.SetActive(false);
        }
        
        _player = GameObject.FindGameObjectWithTag("Player");
    }

    private void Update() {
        if (_player == null) return;
        
        // Any exception from the lookup or the toggle is ignored, so the rest of Update still
        // runs.
        try {
            _upgradeDisplay.SetActive(FindObjectsOfType<Upgrade>().Any(p => p._used));
        }
        catch {
        }

        if (!_used) {
            // Distance is measured from the player's root transform. The prompt is added every
            // frame while the player is in range and removed once the player leaves.
            if (Vector3.Distance(_player.transform.root.position, transform.position) < 1.5f) 
                HelpText.Add(new Prompt {
                    Author = this,
                    Text = $"Press {KeyBind.Interaction} to choose an upgrade.",
                    Callback = () => {
                        _used = true;
                        Time.timeScale = 0f;
                        FindObjectOfType<PauseMenu>().NoLockMouse = true;
                        _player.GetComponent<UserCombat>().enabled = false;
                        UserCombat.UpgradeObject = this;
                        _player.GetComponent<FirstPersonController>().enabled = false;
                        Cursor.visible = true;
                        Cursor.lockState = CursorLockMode.None;
                        HelpText.Remove(this);
                    }

                });
            else
                HelpText.Remove(this);
        } else {
            if (Input.GetKeyDown(KeyCode.Alpha1))
                _player.GetComponent<UserCombat>().Upgrade(UserCombat.Upgrades.Health);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                _player.GetComponent<UserCombat>().Upgrade(UserCombat.Upgrades.Ammo);
            if (Input.GetKeyDown(KeyCode.Alpha3))
                _player.GetComponent<UserCombat>().Upgrade(UserCombat.Upgrades.Speed);
            // Escape clears the used state, so the next frame goes back to the proximity prompt
            // branch.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                _used = false;
                FindObjectOfType<PauseMenu>().NoLockMouse = false;
            }
        }
    }
}
