// Stand-in for the plug-in loader (BepInEx), the game's mod manager and the few engine (Unity)
// pieces that the plug-in calls. The host sets the active mods and the keys held down.
using System;
using System.Collections.Generic;

namespace BepInEx
{
    public class BaseUnityPlugin { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID, DependencyFlags Flags) { }

        public enum DependencyFlags
        {
            SoftDependency
        }
    }
}

public static class ModManager
{
    public static bool MSC;
    public static bool DLCShared;
    public static List<Mod> ActiveMods = new();

    public class Mod
    {
        public string id;
    }
}

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x}, {y})";
    }

    /// <summary>
    /// Writes to the console and keeps each line, so the host can read what happened.
    /// </summary>
    public static class Debug
    {
        public static readonly List<string> log = new();

        public static void Log(object message)
        {
            log.Add(message.ToString());
            Console.WriteLine(message);
        }
    }

    public static class Input
    {
        public static readonly HashSet<string> held = new();

        public static bool GetKey(string name) => held.Contains(name);
    }

    public static class Random
    {
        private static readonly System.Random source = new();

        public static float value => (float)source.NextDouble();
    }
}
