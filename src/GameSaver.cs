/*
 * Holds the scene's save templates, the weapon table and three post-process volumes, and starts
 * any pending load. Start publishes the volumes through static fields and, when
 * GameSaves.LoadOnLoadScene is set, calls GameSaves.InternalLoadGame. Update fills the weapon
 * table from UserCombat.Singleton on the first frame that singleton exists, if the inspector left
 * the table empty. The static dictionaries find the GameSaver in the scene and rebuild on every
 * read, which lets GameSaves.InternalLoadGame turn saved template ids back into prefabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class GameSaver : MonoBehaviour
{
    /// <summary>
    /// One inspector entry pairing a prefab with a name key and a byte key; the byte is what
    /// InternalLoadGame looks saved objects up by.
    /// </summary>
    [Serializable]
    public struct SaveObject
    {
        public GameObject GameObject;
        public string TemplateName;
        public byte TemplateId;
    }

    [Serializable]
    public struct SaveWeapon
    {
        public Weapon GameObject;
        public Weapon.WeaponEnum WeaponEnum;
    }

    [SerializeField] private PostProcessVolume _binoculars;
    [SerializeField] private PostProcessVolume _pauseMenu;
    [SerializeField] private PostProcessVolume _scope;
    /// <summary>
    /// Starts empty so Update can tell it has not been filled; entries set in the inspector are
    /// kept as they are.
    /// </summary>
    [SerializeField] private SaveWeapon[] _weapons = new SaveWeapon[0];
    [SerializeField] public SaveObject[] _templates;

    /// <summary>
    /// Null until Start runs, after which other code can reach the volumes without a GameSaver
    /// reference.
    /// </summary>
    public static PostProcessVolume Binoculars;
    public static PostProcessVolume PauseMenu;
    public static PostProcessVolume Scope;

    void Start()
    {
        Binoculars = _binoculars;
        PauseMenu = _pauseMenu;
        Scope = _scope;
        
        // Set by GameSaves.LoadGame before the scene reload and cleared inside InternalLoadGame,
        // so one request loads once.
        if (GameSaves.LoadOnLoadScene)
        {
            GameSaves.InternalLoadGame();
        }
    }

    private void Update()
    {
        // Until the player's combat singleton exists, the weapon table stays as it is.
        if (!UserCombat.Singleton)
        {
            return;
        }

        // Filled only once: afterwards the length is four and this check stays false.
        if (_weapons.Length == 0)
        {
            _weapons = new[]
            {
                new SaveWeapon
                {
                    WeaponEnum = Weapon.WeaponEnum.Laser,
                    GameObject = UserCombat.Singleton.Rifle
                },
                new SaveWeapon
                {
                    WeaponEnum = Weapon.WeaponEnum.Shotgun,
                    GameObject = UserCombat.Singleton.Shotgun
                },
                new SaveWeapon
                {
                    WeaponEnum = Weapon.WeaponEnum.Sniper,
                    GameObject = UserCombat.Singleton.Sniper
                },
                new SaveWeapon
                {
                    WeaponEnum = Weapon.WeaponEnum.MechGun,
                    GameObject = UserCombat.Singleton.MechRifle
                }
            };
        }
    }

    /// <summary>
    /// Rebuilt from the GameSaver in the scene on each read; it throws if there is no GameSaver or
    /// two templates share a key.
    /// </summary>
    public static Dictionary<byte, GameObject> Templates =>
        FindObjectOfType<GameSaver>()._templates.ToDictionary(template => template.TemplateId,
            template => template.GameObject);
    
    public static Dictionary<string, GameObject> TemplatesName =>
        FindObjectOfType<GameSaver>()._templates.ToDictionary(template => template.TemplateName,
            template => template.GameObject);

    /// <summary>
    /// Holds nothing until Update has filled _weapons, unless the inspector supplied entries.
    /// </summary>
    public static Dictionary<Weapon.WeaponEnum, Weapon> Weapons =>
        FindObjectOfType<GameSaver>()._weapons.ToDictionary(template => template.WeaponEnum,
            template => template.GameObject);
}
