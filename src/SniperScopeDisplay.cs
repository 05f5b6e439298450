/*
 * Drives the sniper scope HUD every frame from the selected weapon's secondary charge,
 * SecondaryChangeUp over SecondaryChangeUpMax. Update switches the scope parts and the normal
 * crosshair on and off. It also sets the bar and circle fills. It then calls UpdateInfo and
 * UpdateEnemyCross. UpdateInfo casts a ray from the camera to set depth-of-field focus and the
 * distance readout, and names what is aimed at. UpdateEnemyCross keeps one screen-space cross per
 * enemy in _enemyTargets and shows each cross only when that enemy is in the scope's line of
 * sight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

public class SniperScopeDisplay : MonoBehaviour
{
    public RectTransform[] Bars;
    public Image[] Circles;
    public Transform[] FeatureCircles;
    public GameObject DisplayHead;
    public TextMeshProUGUI DistanceDisplay;
    public Image DistanceBarDisplay;
    public TextMeshProUGUI EnemyInfoDisplay;
    public TextMeshProUGUI FeatureTextDisplay;
    public Color StartColor;
    public Color EndColor;
    public Image[] SinBars;
    public RectTransform Dot;
    /// <summary>
    /// Static handle to Dot, set in Start, so other code can reach it without a reference to this
    /// component.
    /// </summary>
    public static RectTransform RedDot;

    [Header("Target Overlay")]
    public GameObject TargetOverLay;
    public RectTransform TargetParent;
    /// <summary>
    /// One entry per enemy in Enemy.Enemies; entries are created and destroyed only in
    /// UpdateEnemyCross.
    /// </summary>
    private readonly List<EnemyTarget> _enemyTargets = new();

    [SerializeField] private EnemyImage[] EnemyDisplays;
    [SerializeField] private LayerMask _DoFMasK;
    [SerializeField] private LayerMask _enemyMask;

    /// <summary>
    /// UpdateInfo indexes this directly, so a target whose EnemyType is absent here throws
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<EnemyType, string> _enemyInfo = new()
    {
        { EnemyType.Stromling, "Stromling \n Origin Transformed Nexus Force minifigures \n Sharp Blades of metal" },
        {
            EnemyType.Mech, "Stromling Mech \n Origin Infected Assembly Security Robots \n Heavy Laser Rifle \n " +
                            "Heavy Punch"
        },
        { EnemyType.Spider, "Spiderling \n Origin The depths of the deep maintains \n Fast charge \n Genetic Modifications" }
    };
    
    
    
    
    
    
    /// <summary>
    /// Full width of a scope bar, taken from Bars[0] in Start, so Bars must not be empty.
    /// </summary>
    private float _default;
    /// <summary>
    /// Fetched once, on first use in UpdateInfo, from the GameSaver.Binoculars profile.
    /// </summary>
    private DepthOfField _dof;
    
    /// <summary>
    /// Pairs an enemy type with the object shown while an enemy of that type is aimed at.
    /// </summary>
    [Serializable] private struct EnemyImage
    {
        public EnemyType EnemyType;
        public GameObject Object;
    }

    private void Start()
    {
        _default = Bars[0].sizeDelta.x;
        RedDot = Dot;
    }

    private void Update()
    {
        // Find player
        if (!UserCombat.Player)
        {
            foreach (var bar in Bars)
            {
                bar.gameObject.SetActive(false);
            }

            return;
        }

        // decide values
        bool selected;
        // With no weapon the scope is hidden, the crosshair shown and the rest of the frame skipped.
        if (UserCombat.Singleton.SelectedWeapon)
        {
            // Only a sniper counts as selected; every later "show" condition also needs charge
            // above zero.
            selected = UserCombat.Singleton.SelectedWeapon.WeaponType == Weapon.WeaponEnum.Sniper;
        }
        else
        {
            foreach (var bar in Bars)
            {
                bar.gameObject.SetActive(false);
            }

            foreach (var circle in Circles)
            {
                circle.gameObject.SetActive(false);
            }

            foreach (var target in _enemyTargets)
            {
                target.TargetCross.SetActive(false);
            }

            Dot.gameObject.SetActive(false);
            GameSaver.Scope.gameObject.SetActive(false);
            UserCombat.Singleton.Cross.gameObject.SetActive(true);
            DisplayHead.SetActive(false);
            return;
        }

        foreach (var bar in Bars)
        {
            bar.gameObject.SetActive(selected && UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp > 0);
        }

        foreach (var circle in Circles)
        {
            circle.gameObject.SetActive(selected && UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp > 0);
        }

        // The crosshair is the exact opposite of the scope: it is shown unless a sniper is
        // selected with charge above zero.
        UserCombat.Singleton.Cross.gameObject.SetActive(
            !selected || UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp == 0);
        Dot.gameObject.SetActive(selected && UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp > 0);
        // For example, charge 3 of 10 gives 0.3.
        var percent = (float)UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp /
                      UserCombat.Singleton.SelectedWeapon.SecondaryChangeUpMax;
        foreach (var bar in SinBars)
        {
            // Fill is |sin t|×0.8 plus noise of ±percent; at 0.4 base and percent 0.3 it falls
            // between 0.1 and 0.7, and with zero charge there is no noise.
            bar.fillAmount = Mathf.Abs(Mathf.Sin(Time.time)) * 0.8f + UnityEngine.Random.Range(-percent, percent);
            
            if (bar.fillAmount > 1)
            {
                bar.fillAmount = 1;
            }
            else if (bar.fillAmount < 0)
            {
                bar.fillAmount = 0;
            }
        }
        DisplayHead.SetActive(selected && UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp > 0);
        // The cast truncates: 5 bars at 0.3 gives 1.5, so one bar is drawn.
        var amount = (int)(Bars.Length * percent);
        GameSaver.Scope.gameObject.SetActive(amount > 0 & selected);
        // The first amount bars in array order get full width and the rest get zero.
        foreach (var bar in Bars)
        {
            if (amount > 0)
            {
                bar.sizeDelta = new Vector2(_default, bar.sizeDelta.y);
                amount--;
            }
            else
            {
                bar.sizeDelta = new Vector2(0, bar.sizeDelta.y);
            }
        }

        UpdateInfo();
        // This runs whatever the charge; the charge only affects whether each cross is shown.
        UpdateEnemyCross();

        foreach (var circle in Circles)
        {
            circle.fillAmount = (float)UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp /
                                UserCombat.Singleton.SelectedWeapon.SecondaryChangeUpMax;
        }

        for (var i = 0; i < FeatureCircles.Length; i++)
        {
            // Circle i turns at 20×(i+1) degrees per second: 20, 40, 60 and so on.
            FeatureCircles[i].Rotate(0, 0, 40 * ((i + 1) * 0.5f) * Time.deltaTime);
        }
    }

    private void UpdateEnemyCross()
    {
        // Crosses of enemies taken off the list (dead) go with them.
        foreach (var stale in _enemyTargets.Where(t => !Enemy.Enemies.Contains(t.Enemy)).ToArray())
        {
            // The query was copied with ToArray, so removing from _enemyTargets inside this loop
            // is allowed.
            Destroy(stale.TargetCross);
            _enemyTargets.Remove(stale);
        }

        // An enemy without a target entry gets its cross this frame, placed from the next one.
        foreach (var enemy in Enemy.Enemies.Where(e => e))
        {
            var matchingTarget = _enemyTargets.Where(t => t.Enemy == enemy).ToArray();

            if (!matchingTarget.Any())
            {
                var cross = Instantiate(TargetOverLay, TargetParent.position, Quaternion.identity, TargetParent);
                _enemyTargets.Add(new EnemyTarget { Enemy = enemy, TargetCross = cross, Display = cross.GetComponent<EnemyTargetDisplay>() });
                continue;
            }

            var target = matchingTarget.First();

            var enemyScreenSpace =
                UserCombat.Singleton.Camera.WorldToScreenPoint(enemy.Head.position);

            target.TargetCross.transform.position =
                enemyScreenSpace;

            // RotationFace is turned toward each enemy in turn and is left facing the last one
            // processed.
            UserCombat.Singleton.RotationFace.LookAt(enemy.Head.position);
            Physics.Raycast(UserCombat.Singleton.RotationFace.position, UserCombat.Singleton.RotationFace.forward,
                out var hit, 50,
                _enemyMask);
            Debug.DrawRay(UserCombat.Singleton.RotationFace.position, UserCombat.Singleton.RotationFace.forward,
                Color.green, 1);

            if (!hit.transform)
            {
                target.TargetCross.SetActive(false);
            }
            else
            {
                // The cross shows only if the first thing the ray meets in _enemyMask belongs to
                // this enemy's root. The weapon must also be a sniper with charge above zero.
                target.TargetCross.SetActive(hit.transform.root == enemy.gameObject.transform &&
                                             UserCombat.Singleton.SelectedWeapon.WeaponType == Weapon.WeaponEnum.Sniper &&
                                             UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp > 0);
            }

            // FocusTime grows while the cross stays visible and drops to zero the first frame it
            // is hidden.
            if (target.TargetCross.activeSelf)
            {
                target.Display.FocusTime += Time.deltaTime;
                continue;
            }

            target.Display.FocusTime = 0;
        }
    }

    /// <summary>
    /// Returns at once with no charge, so the focus, readouts and enemy panels keep their last
    /// values until charging resumes.
    /// </summary>
    private void UpdateInfo()
    {
        if (UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp <= 0)
        {
            return;
        }

        if (!_dof)
        {
            _dof = GameSaver.Binoculars.profile.GetSetting<DepthOfField>();
        }

        Physics.Raycast(UserCombat.Singleton.Camera.transform.position, UserCombat.Singleton.Camera.transform.forward,
            out var hit, UserCombat.Singleton.SelectedWeapon.PrimaryDamageProfile.MaxRange, _DoFMasK);
        // On a miss the hit stays default, so hit.point is Vector3.zero and this measures to the
        // world origin.
        var distance = Vector3.Distance(hit.point, UserCombat.Singleton.Camera.transform.position);
        _dof.focusDistance.value = distance;
        DistanceDisplay.text = $"{distance} M";
        // Capped at 1: 150 against a MaxRange of 100 fills the bar.
        DistanceBarDisplay.fillAmount = Mathf.Min(1,
            distance / UserCombat.Singleton.SelectedWeapon.PrimaryDamageProfile.MaxRange);
        // Color.Lerp clamps its factor, so while the sine is negative the text stays StartColor.
        FeatureTextDisplay.color = Color.Lerp(StartColor, EndColor, Mathf.Sin(Time.time));

        if (!hit.transform)
        {
            EnemyInfoDisplay.text = "Void";
            foreach (var display in EnemyDisplays)
            {
                display.Object.SetActive(false);
            }

            return;
        }

        Enemy target = null;
        foreach (var enemy in Enemy.Enemies)
        {
            // Matches on root objects, so hitting any child collider of an enemy counts; null
            // entries are skipped.
            if (!enemy || enemy.gameObject != hit.transform.root.gameObject)
            {
                continue;
            }

            target = enemy;
            break;
        }

        if (!target)
        {
            EnemyInfoDisplay.text = "Environment";
            foreach (var display in EnemyDisplays)
            {
                display.Object.SetActive(false);
            }

            return;
        }

        foreach (var display in EnemyDisplays)
        {
            // Only the display for the target's type is active; all others are switched off.
            display.Object.SetActive(display.EnemyType == target.EnemyType);
        }

        EnemyInfoDisplay.text = _enemyInfo[target.EnemyType];
    }

    /// <summary>
    /// Links an enemy to its spawned cross and that cross's EnemyTargetDisplay, so it is not looked
    /// up each frame.
    /// </summary>
    private class EnemyTarget
    {
        public Enemy Enemy;
        public GameObject TargetCross;
        public EnemyTargetDisplay Display;
    }
}
