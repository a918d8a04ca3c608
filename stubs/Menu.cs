// Stand-in for the game's settings-menu framework: option interfaces with their configurables,
// tabs and their elements, the registry of option interfaces and the open modding menu. Nothing
// is drawn; elements keep their positions, texts and configurables.
using System.Collections.Generic;
using BepInEx.Configuration;
using Menu.Remix.MixedUI;
using UnityEngine;

public class OptionInterface
{
    public ConfigHolder config = new();
    public OpTab[] Tabs;

    public virtual void Initialize() { }

    public virtual void Update() { }

    public class ConfigHolder
    {
        /// <summary>
        /// Bind ignores the key here and returns a new configurable on each call. The game's config
        /// holder keeps configurables under their keys so they can be saved.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigAcceptableRange<T> accept = null) => new(defaultValue, accept);
    }
}

public static class MachineConnector
{
    public static readonly Dictionary<string, OptionInterface> registered = new();

    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
}

public enum FLabelAlignment
{
    Center
}

namespace BepInEx.Configuration
{
    public class Configurable<T>
    {
        private readonly ConfigAcceptableRange<T> range;
        private T value;

        public Configurable(T defaultValue, ConfigAcceptableRange<T> range)
        {
            this.range = range;
            Value = defaultValue;
        }

        /// <summary>
        /// Kept within the acceptable range, where there is one.
        /// </summary>
        public T Value
        {
            get => value;
            set => this.value = range == null ? value : range.Clamp(value);
        }
    }

    public class ConfigAcceptableRange<T>
    {
        private readonly T min;
        private readonly T max;

        public ConfigAcceptableRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public T Clamp(T value)
        {
            Comparer<T> c = Comparer<T>.Default;
            return c.Compare(value, min) < 0 ? min : c.Compare(value, max) > 0 ? max : value;
        }
    }
}

namespace Menu
{
    public class ModdingMenu
    {
        public static ModdingMenu instance = new();

        /// <summary>
        /// This only logs, whereas the game's menu plays the sound.
        /// </summary>
        public void PlaySound(SoundID soundID) => Debug.Log("Sound " + soundID);
    }
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public string name;
        public List<UIelement> items = new();

        public OpTab(OptionInterface owner, string name)
        {
            this.name = name;
        }

        public void _AddItem(UIelement element) => items.Add(element);
    }

    public class UIelement
    {
        public Vector2 pos;

        public UIelement(Vector2 pos)
        {
            this.pos = pos;
        }
    }

    public class OpLabel : UIelement
    {
        public string text;

        public OpLabel(float posX, float posY, string text) : base(new Vector2(posX, posY))
        {
            this.text = text;
        }

        /// <summary>
        /// Size, alignment and the big-text flag are ignored here; the game uses them to lay out
        /// the label.
        /// </summary>
        public OpLabel(Vector2 pos, Vector2 size, string text, FLabelAlignment alignment = FLabelAlignment.Center, bool bigText = false) : base(pos)
        {
            this.text = text;
        }
    }

    public class OpFloatSlider : UIelement
    {
        public Configurable<float> cfg;

        public OpFloatSlider(Configurable<float> config, Vector2 pos, int length) : base(pos)
        {
            cfg = config;
        }
    }

    public class OpCheckBox : UIelement
    {
        public Configurable<bool> cfg;

        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(pos)
        {
            cfg = config;
        }
    }
}
