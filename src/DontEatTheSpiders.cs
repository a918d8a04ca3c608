/*
 * Plugin entry point that installs every hook, creates the options object and detects the optional
 * companion mods. Awake only subscribes to the game's mod-init events, and the real setup happens
 * in the first OnModsInit call, guarded by a static flag. The companion flags found there steer
 * later code: eighthPips changes how SixteenthFood pays out, and batStorage triggers a sync of the
 * storage creature list once all mods are initialized.
 */
using BatflyStorage;
using BepInEx;
using EighthFoodPoints;
using System;
using System.Linq;
using System.Security.Permissions;
using UnityEngine;

namespace DontEatTheSpiders
{
    [BepInPlugin("donteatthespiders", "DontEatTheSpiders", "2.0")]
    [BepInDependency("t1ws.batflystorage", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("eighthfoodpoints", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("moreslugcats", BepInDependency.DependencyFlags.SoftDependency)]
    public class DontEatTheSpiders : BaseUnityPlugin
    {
        public static SoundID DETSSound;
        private static bool initiated = false;
        public static RainWorld rainWorld;
        /// <summary>
        /// Set when the storage companion is among the active mods; checked in PostModsInit.
        /// </summary>
        public static bool batStorage;
        /// <summary>
        /// When set, SixteenthFood pays out in eighth points instead of quarter points.
        /// </summary>
        public static bool eighthPips;
        public static DETSConfig options;

        public void Awake()
        {
            On.RainWorld.OnModsInit += Init;
            On.RainWorld.PostModsInit += PostModsInit;
        }

        /// <summary>
        /// Hooks, settings and crafting are set up, and the sound and game reference set, only on
        /// the first mod init call.
        /// </summary>
        private static void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            if (!initiated)
            {
                OnEnable();
                initiated = true;
                rainWorld = self;
                DETSSound = new SoundID("DETSSound", true);
            }
        }

        private static void OnEnable()
        {
            GraphicsHooks.OnEnable();
            PlayerHook.OnEnable();
            SlugcatStatsHook.OnEnable();
            AbstractCreatureHook.OnEnable();
            SpearHook.OnEnable();
            SixteenthFood.OnEnable();
            // Created before GourmandCombosHook runs, because that hook reads
            // DETSConfig.configurables, which only this constructor fills.
            options = new DETSConfig();
            Debug.Log("DETS checking for enabled companions");
            // Compares exact mod ids; each match only sets a flag, so a repeated entry changes
            // nothing.
            for (int i = 0; i < ModManager.ActiveMods.Count; i++)
            {
                Debug.Log(ModManager.ActiveMods[i].id);
                if (ModManager.ActiveMods[i].id == "t1ws.batflystorage")
                {
                    Debug.Log("DETS found batfly storage");
                    batStorage = true;
                }
                if (ModManager.ActiveMods[i].id == "eighthfoodpoints")
                {
                    Debug.Log("DETS found eighth pips");
                    eighthPips = true;
                }
            }
            // Registers the options page under the plugin's own id.
            MachineConnector.SetRegisteredOI("donteatthespiders", options);
            if (ModManager.DLCShared)
            {
                Debug.Log("DETS found DLC");
                GourmandCombosHook.OnEnable();
            }
        }

        private static void PostModsInit(On.RainWorld.orig_PostModsInit orig, RainWorld self)
        {
            orig(self);
            // Only when the companion was detected, since BatStorageInit edits that mod's static
            // list.
            if (batStorage)
            {
                BatStorageInit();
            }
        }

        private static void BatStorageInit()
        {
            // Syncs the storage list with the current settings. A type enabled by the challenge or
            // by a positive slider is added if absent, and a type at 0 is removed if present; for
            // example, Leech at 0 with the challenge off is removed. Values are read only here, so
            // later slider changes don't update the list.
            for (int i = 0; i < DETSConfig.configurables.Keys.ToArray().Length; i++)
            {
                CreatureTemplate.Type crit = DETSConfig.configurables.Keys.ToArray()[i];
                if (DETSConfig.scroungingChallenge.Value || DETSConfig.configurables[crit].Value > 0)
                {
                    if (BatflyStorage.BatflyStorage.savedCreatures.Find((CreatureTemplate.Type c) => c == crit) == null)
                    {
                        BatflyStorage.BatflyStorage.savedCreatures.Add(crit);
                    }
                } else if (BatflyStorage.BatflyStorage.savedCreatures.Find((CreatureTemplate.Type c) => c == crit) != null)
                {
                    BatflyStorage.BatflyStorage.savedCreatures.Remove(crit);
                }
            }
        }
    }
}
