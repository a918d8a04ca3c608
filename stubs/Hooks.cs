// Stand-in for the game's generated method hooks: for each hooked method, the delegate of the
// game's own body (orig_), the delegate of a hook (hook_, getting orig first) and the field that
// hooks are attached to with +=. The game's methods run their bodies through these, chained by
// Hooks.Chain.
using System;

internal static class Hooks
{
    /// <summary>
    /// Wraps the game's own body in each attached hook, the last attached outermost.
    /// </summary>
    public static T Chain<T, H>(H hooks, T body, Func<H, T, T> wrap) where H : Delegate
    {
        foreach (H hook in hooks?.GetInvocationList() ?? new Delegate[0])
        {
            body = wrap(hook, body);
        }
        return body;
    }
}

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        /// <summary>
        /// Hooks attach to plain public static fields here, so assigning with = replaces every hook
        /// already attached. In the game these are events, which allow only += and -= from outside.
        /// </summary>
        public static hook_OnModsInit OnModsInit;
        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
        public static hook_PostModsInit PostModsInit;
    }

    public static class RainWorldGame
    {
        public delegate void orig_ctor(global::RainWorldGame self, global::ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::RainWorldGame self, global::ProcessManager manager);
        public static hook_ctor ctor;
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public static hook_ctor ctor;
        public delegate bool orig_CanEatMeat(global::Player self, global::Creature crit);
        public delegate bool hook_CanEatMeat(orig_CanEatMeat orig, global::Player self, global::Creature crit);
        public static hook_CanEatMeat CanEatMeat;
        public delegate global::Player.ObjectGrabability orig_Grabability(global::Player self, global::PhysicalObject obj);
        public delegate global::Player.ObjectGrabability hook_Grabability(orig_Grabability orig, global::Player self, global::PhysicalObject obj);
        public static hook_Grabability Grabability;
        public delegate void orig_ObjectEaten(global::Player self, global::IPlayerEdible edible);
        public delegate void hook_ObjectEaten(orig_ObjectEaten orig, global::Player self, global::IPlayerEdible edible);
        public static hook_ObjectEaten ObjectEaten;
        public delegate void orig_SlugcatGrab(global::Player self, global::PhysicalObject obj, int graspUsed);
        public delegate void hook_SlugcatGrab(orig_SlugcatGrab orig, global::Player self, global::PhysicalObject obj, int graspUsed);
        public static hook_SlugcatGrab SlugcatGrab;
    }

    public static class SlugcatStats
    {
        public delegate int orig_NourishmentOfObjectEaten(global::SlugcatStats.Name slugcatIndex, global::IPlayerEdible eatenobject);
        public delegate int hook_NourishmentOfObjectEaten(orig_NourishmentOfObjectEaten orig, global::SlugcatStats.Name slugcatIndex, global::IPlayerEdible eatenobject);
        public static hook_NourishmentOfObjectEaten NourishmentOfObjectEaten;
    }

    public static class AbstractCreature
    {
        public delegate void orig_Realize(global::AbstractCreature self);
        public delegate void hook_Realize(orig_Realize orig, global::AbstractCreature self);
        public static hook_Realize Realize;
    }

    public static class Spear
    {
        public delegate void orig_HitSomethingWithoutStopping(global::Spear self, global::PhysicalObject obj, global::BodyChunk chunk, global::PhysicalObject.Appendage appendage);
        public delegate void hook_HitSomethingWithoutStopping(orig_HitSomethingWithoutStopping orig, global::Spear self, global::PhysicalObject obj, global::BodyChunk chunk, global::PhysicalObject.Appendage appendage);
        public static hook_HitSomethingWithoutStopping HitSomethingWithoutStopping;
    }

    public static class SpiderGraphics
    {
        public delegate void orig_DrawSprites(global::SpiderGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::SpiderGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public static hook_DrawSprites DrawSprites;
    }

    public static class LeechGraphics
    {
        public delegate float orig_Radius(global::LeechGraphics self, float bodyPos);
        public delegate float hook_Radius(orig_Radius orig, global::LeechGraphics self, float bodyPos);
        public static hook_Radius Radius;
    }
}
