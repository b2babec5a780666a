// Stand-in for the Remix options menu (Menu.Remix.MixedUI) and MachineConnector: settings, one tab and its elements, kept as given.
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace Menu.Remix.MixedUI
{
    public class ConfigurableInfo
    {
    }

    public class Configurable<T>
    {
        public string key;
        public T defaultValue;
        public T Value;
    }

    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info) => new() { key = key, defaultValue = defaultValue, Value = defaultValue };
    }

    public class OptionInterface
    {
        public ConfigHolder config = new();
        public OpTab[] Tabs;
        public virtual void Initialize()
        {
        }
    }

    public class OpTab
    {
        public string name;
        public readonly List<UIelement> items = new();
        public OpTab(OptionInterface owner, string name = "") => this.name = name;
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public Vector2 pos;
        public string description = "";
    }

    public class OpLabel : UIelement
    {
        public string text;
        /// <summary>
        /// bigText is ignored here, while Remix uses it to pick the larger label font.
        /// </summary>
        public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false)
        {
            pos = new Vector2(posX, posY);
            this.text = text;
        }
    }

    public class OpCheckBox : UIelement
    {
        public Configurable<bool> cfg;
        public OpCheckBox(Configurable<bool> config, float posX, float posY)
        {
            cfg = config;
            pos = new Vector2(posX, posY);
        }
    }

    public class OpSliderTick : UIelement
    {
        public Configurable<int> cfg;
        public int length, max;
        public bool hideLabel;
        /// <summary>
        /// vertical is ignored here, so the slider never turns upright as it does in Remix.
        /// </summary>
        public OpSliderTick(Configurable<int> config, Vector2 pos, int length, bool vertical = false)
        {
            cfg = config;
            this.pos = pos;
            this.length = length;
        }
    }
}

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registered = new();
    public static bool SetRegisteredOI(string modID, OptionInterface oi)
    {
        if (!ModManager.ActiveMods.Exists(mod => mod.id == modID)) return false;
        registered[modID] = oi;
        return true;
    }
    public static OptionInterface GetRegisteredOI(string modID) => registered.GetValueOrDefault(modID);
}
