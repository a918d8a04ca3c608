/*
 * Builds the options page and holds the settings the hooks read: one food-value slider per
 * configured creature type plus the scrounging challenge toggle. The constructor binds the
 * settings into the static configurables map, which must exist before the hooks or the crafting
 * setup read it. Initialize then lays out the page from that map. The challenge checkbox appears
 * only once unlocked, either because the challenge is already on or after T is pressed while the
 * page is open.
 */
using BepInEx.Configuration;
using MoreSlugcats;
using Menu;
using Menu.Remix.MixedUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DontEatTheSpiders
{
    public class DETSConfig : OptionInterface
    {
        /// <summary>
        /// Rebuilt by each constructor call and read statically by the creature, player, spear and
        /// crafting hooks.
        /// </summary>
        public static Dictionary<CreatureTemplate.Type, Configurable<float>> configurables;
        public static Configurable<bool> scroungingChallenge;
        private Dictionary<CreatureTemplate.Type, OpFloatSlider> sliders;
        private List<UIelement> elements;
        /// <summary>
        /// Count of slider rows already placed; it sets the vertical position of the next row.
        /// </summary>
        private int numberInitialized;
        /// <summary>
        /// Keeps Update from adding the checkbox a second time.
        /// </summary>
        private bool scroungeUnlocked = false;

        public DETSConfig()
        {
            configurables = new();
            sliders = new();

            scroungingChallenge = config.Bind("scroungingChallenge", false);
            AddCritter(CreatureTemplate.Type.Spider);
            AddCritter(CreatureTemplate.Type.Leech);
            AddCritter(CreatureTemplate.Type.SeaLeech);
            if (ModManager.DLCShared)
            {
                AddCritter(DLCSharedEnums.CreatureTemplateType.JungleLeech);
            }
        }

        /// <summary>
        /// Valid only after Initialize has created the element list and the tab.
        /// </summary>
        private void Add(UIelement element)
        {
            elements.Add(element);
            Tabs[0]._AddItem(element);
        }

        public void AddCritter(CreatureTemplate.Type crit)
        {
            // Values are limited to 0 to 8 with a default of 1. The type's string name is the
            // saved key, and adding the same type twice throws on Dictionary.Add.
            configurables.Add(crit, config.Bind(crit.ToString(), 1f, new ConfigAcceptableRange<float>(0f, 8f)));
        }

        public void AddSliderForType(CreatureTemplate.Type crit)
        {
            // Each row takes 70 units: row n puts its label at 400 - 70n and its slider at 370 -
            // 70n, so the second row (n = 1) sits at 330 and 300.
            float top = 400f;
            Add(new OpLabel(10f, top - numberInitialized * 2 * 35f, crit.ToString()));
            OpFloatSlider newSlider = new(configurables[crit], new Vector2(10f, top - (numberInitialized * 2 + 1) * 35f + 5f), 300);
            Add(newSlider);
            sliders.Add(crit, newSlider);
            numberInitialized++;
        }

        private void AddScroungeButton()
        {
            Add(new OpCheckBox(scroungingChallenge, new Vector2(475f, 25f)));
            Add(new OpLabel(new Vector2(425f, 40f), new Vector2(100f, 200f), "Scrounging Challenge\n\nOverride diet for all slugcats\nexcept Spearmaster\n\n-Spiders and leeches give 1/8 pip\n-Regular food gives 1/4 of Survivor's\nfood value\n-All large creature corpses are inedible\n-Overrides normal diet and DETS settings"));
        }

        public override void Initialize()
        {
            base.Initialize();
            // Resetting these makes a repeated Initialize start the rows from the top again
            // instead of stacking them below the old ones.
            elements = new List<UIelement>();
            sliders = new Dictionary<CreatureTemplate.Type, OpFloatSlider>();
            numberInitialized = 0;
            Tabs = new OpTab[]
            {
                new(this, "Options")
            };
            if (scroungingChallenge.Value)
            {
                scroungeUnlocked = true;
                AddScroungeButton();
            }
            else
            {
                scroungeUnlocked = false;
            }
            Add(new OpLabel(new Vector2(0f, 500f), new Vector2(600f, 100f), "\"No, don't eat the spiders!\"", FLabelAlignment.Center, bigText: true));
            Add(new OpLabel(new Vector2(0f, 450f), new Vector2(600f, 100f), "Adjust food values of different creatures\n-Default (1) is 1/4 pip\n-0 is inedible"));
            // One row per configured type, so the jungle leech row appears only when the shared
            // DLC is active.
            for (int i = 0; i < configurables.Keys.ToArray().Length; i++)
            {
                AddSliderForType(configurables.Keys.ToArray()[i]);
            }
        }

        public override void Update()
        {
            base.Update();
            // Secret activation key for the scrounging challenge
            if (!scroungeUnlocked && Input.GetKey("t"))
            {
                Menu.ModdingMenu.instance.PlaySound(SoundID.MENU_Start_New_Game);
                // Set before adding so the checkbox is created only once per Initialize.
                scroungeUnlocked = true;
                AddScroungeButton();
            }
        }
    }
}
