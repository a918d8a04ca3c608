// Stand-in for the game itself: its world, rooms, objects, creatures, slugcats, graphics and the
// More Slugcats content that the plug-in reads. Only enough for the plug-in's code to run: no
// renderer, no audio (sounds are logged), no physics. Each hooked method runs the game's own body
// here through the hooks attached in On (Hooks.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using MoreSlugcats;
using UnityEngine;

/// <summary>
/// Base of the game's extensible enums; their values are static instances compared by reference.
/// </summary>
public class ExtEnum
{
    public static readonly List<ExtEnum> registered = new();
    private readonly string value;

    public ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register)
        {
            registered.Add(this);
        }
    }

    public override string ToString() => value;
}

public class SoundID : ExtEnum
{
    public static readonly SoundID Slugcat_Bite_Fly = new("Slugcat_Bite_Fly", true);
    public static readonly SoundID Slugcat_Final_Bite_Fly = new("Slugcat_Final_Bite_Fly", true);
    public static readonly SoundID Slugcat_Bite_Slime_Mold = new("Slugcat_Bite_Slime_Mold", true);
    public static readonly SoundID MENU_Start_New_Game = new("MENU_Start_New_Game", true);

    public SoundID(string value, bool register = false) : base(value, register) { }
}

public class RainWorld
{
    /// <summary>
    /// Both mod-init bodies only log here, whereas the game's methods also do their own setup.
    /// </summary>
    public void OnModsInit() => Hooks.Chain(On.RainWorld.OnModsInit, (On.RainWorld.orig_OnModsInit)(self => Debug.Log("Mods initialized")), (h, o) => self => h(o, self))(this);

    public void PostModsInit() => Hooks.Chain(On.RainWorld.PostModsInit, (On.RainWorld.orig_PostModsInit)(self => Debug.Log("All mods loaded")), (h, o) => self => h(o, self))(this);
}

public class ProcessManager { }

public class RainWorldGame
{
    public RainWorldGame(ProcessManager manager)
    {
        // Every game gets a story session here, so IsStorySession is always true. The game makes a
        // story session only for story mode.
        Hooks.Chain(On.RainWorldGame.ctor, (On.RainWorldGame.orig_ctor)((self, m) => self.GetStorySession = new StoryGameSession()), (h, o) => (self, m) => h(o, self, m))(this, manager);
    }

    public StoryGameSession GetStorySession { get; private set; }

    public bool IsStorySession => GetStorySession != null;
}

public class StoryGameSession
{
    public PlayerSessionRecord[] playerSessionRecords = { new(), new(), new(), new() };
}

public class PlayerSessionRecord
{
    public List<PhysicalObject> eats = new();

    public void AddEat(PhysicalObject eatenObject) => eats.Add(eatenObject);
}

public class World
{
    public List<AbstractRoom> abstractRooms = new();

    public AbstractRoom GetAbstractRoom(int index) => abstractRooms.Find(r => r.index == index);
}

public class AbstractRoom
{
    public int index;

    public AbstractRoom(int index)
    {
        this.index = index;
    }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public List<PhysicalObject> updateList = new();

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
    }

    public void AddObject(PhysicalObject obj)
    {
        updateList.Add(obj);
        obj.room = this;
    }

    /// <summary>
    /// One tick: each object updates, then the destroyed ones leave the room.
    /// </summary>
    public void Update()
    {
        foreach (PhysicalObject obj in updateList.ToList())
        {
            obj.Update(false);
        }
        updateList.RemoveAll(obj => obj.slatedForDeletion);
    }

    /// <summary>
    /// Both overloads only log the sound's name here, whereas the game plays it.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos) => Debug.Log("Sound " + soundId);

    public void PlaySound(SoundID soundId, float pan, float vol, float pitch) => Debug.Log("Sound " + soundId);
}

public struct WorldCoordinate
{
    public int room;

    /// <summary>
    /// Only the room is kept here; x, y and the abstract node are dropped, whereas the game stores
    /// them.
    /// </summary>
    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
    }
}

public struct EntityID { }

public class CreatureTemplate
{
    public Type type;
    public CreatureTemplate ancestor;

    public CreatureTemplate(Type type, CreatureTemplate ancestor)
    {
        this.type = type;
        this.ancestor = ancestor;
    }

    public class Type : ExtEnum
    {
        public static readonly Type Slugcat = new("Slugcat", true);
        public static readonly Type Fly = new("Fly", true);
        public static readonly Type Spider = new("Spider", true);
        public static readonly Type Leech = new("Leech", true);
        public static readonly Type SeaLeech = new("SeaLeech", true);

        public Type(string value, bool register = false) : base(value, register) { }
    }
}

public static class StaticWorld
{
    private static readonly Dictionary<CreatureTemplate.Type, CreatureTemplate> templates = new();

    /// <summary>
    /// One template per type, made on first use; sea and jungle leeches descend from the leech.
    /// </summary>
    public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type)
    {
        if (!templates.TryGetValue(type, out CreatureTemplate template))
        {
            bool leech = type == CreatureTemplate.Type.SeaLeech || type == DLCSharedEnums.CreatureTemplateType.JungleLeech;
            templates[type] = template = new CreatureTemplate(type, leech ? GetCreatureTemplate(CreatureTemplate.Type.Leech) : null);
        }
        return template;
    }
}

public class AbstractPhysicalObject
{
    public World world;
    public WorldCoordinate pos;
    public PhysicalObject realizedObject;
    public List<AbstractObjectStick> stuckObjects = new();

    public AbstractPhysicalObject(World world, WorldCoordinate pos)
    {
        this.world = world;
        this.pos = pos;
    }

    /// <summary>
    /// Objects other than creatures are realized by the host.
    /// </summary>
    public virtual void Realize() { }

    public void Destroy() => realizedObject?.Destroy();

    public class AbstractObjectType : ExtEnum
    {
        public static readonly AbstractObjectType DangleFruit = new("DangleFruit", true);

        public AbstractObjectType(string value, bool register = false) : base(value, register) { }
    }

    /// <summary>
    /// Holds two objects together; both list it among their stuck objects.
    /// </summary>
    public class AbstractObjectStick
    {
        public AbstractPhysicalObject A;
        public AbstractPhysicalObject B;

        public AbstractObjectStick(AbstractPhysicalObject A, AbstractPhysicalObject B)
        {
            this.A = A;
            this.B = B;
            A.stuckObjects.Add(this);
            B.stuckObjects.Add(this);
        }
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    private static readonly Dictionary<CreatureTemplate.Type, Func<AbstractCreature, Creature>> kinds = new()
    {
        [CreatureTemplate.Type.Slugcat] = self => new Player(self, self.world),
        [CreatureTemplate.Type.Fly] = self => new Fly(self, self.world),
        [CreatureTemplate.Type.Spider] = self => new Spider(self, self.world),
        [CreatureTemplate.Type.Leech] = self => new Leech(self, self.world),
    };
    public CreatureTemplate creatureTemplate;
    public CreatureState state;

    /// <summary>
    /// The ID argument is ignored here; the game keeps it.
    /// </summary>
    public AbstractCreature(World world, CreatureTemplate creatureTemplate, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) : base(world, pos)
    {
        this.creatureTemplate = creatureTemplate;
        this.realizedObject = realizedObject;
    }

    public Creature realizedCreature
    {
        get => realizedObject as Creature;
        set => realizedObject = value;
    }

    public AbstractRoom Room => world.GetAbstractRoom(pos.room);

    /// <summary>
    /// The game's own body makes the creature of this type, or of its ancestor's, once.
    /// </summary>
    public override void Realize() => Hooks.Chain(On.AbstractCreature.Realize, (On.AbstractCreature.orig_Realize)(self =>
    {
        if (self.realizedCreature == null && kinds.TryGetValue(self.creatureTemplate.ancestor?.type ?? self.creatureTemplate.type, out var make))
        {
            self.realizedCreature = make(self);
        }
    }), (h, o) => self => h(o, self))(this);

    // Void sea arenas, custom creatures and creature AI are not part of the stand-in.
    public void CheckVoidseaArena() { }

    public void MSCRealizeCustom() { }

    public void InitiateAI() { }
}

public class CreatureState { }

public class PlayerState : CreatureState
{
    public int playerNumber;

    public PlayerState(int playerNumber)
    {
        this.playerNumber = playerNumber;
    }
}

public class BodyChunk
{
    public Vector2 pos;

    public void MoveFromOutsideMyUpdate(bool eu, Vector2 newPos) => pos = newPos;
}

public class PhysicalObject
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public Room room;
    public BodyChunk mainBodyChunk = new();
    public bool slatedForDeletion;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
    }

    /// <summary>
    /// The object's own step in a room tick; the stand-in has no physics to run here.
    /// </summary>
    public virtual void Update(bool eu) { }

    public void Destroy() => slatedForDeletion = true;

    public class Appendage { }
}

public class Creature : PhysicalObject
{
    public AbstractCreature abstractCreature;
    public bool dead;
    public int stun;
    public Grasp[] grasps = new Grasp[2];

    public Creature(AbstractCreature abstractCreature, World world) : base(abstractCreature)
    {
        this.abstractCreature = abstractCreature;
    }

    public bool Stunned => stun > 0;

    /// <summary>
    /// Only the flag is set here, whereas the game's Die does more than this.
    /// </summary>
    public void Die() => dead = true;

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
        }

        public void Release() => grabber.grasps[graspUsed] = null;
    }
}

public interface IPlayerEdible
{
    int FoodPoints { get; }

    void BitByPlayer(Creature.Grasp grasp, bool eu);
}

public class SlugcatStats
{
    public Name name = Name.White;

    /// <summary>
    /// The game's own body gives the object's food points as quarter pips.
    /// </summary>
    public static int NourishmentOfObjectEaten(Name slugcatIndex, IPlayerEdible eatenobject) => Hooks.Chain(On.SlugcatStats.NourishmentOfObjectEaten, (On.SlugcatStats.orig_NourishmentOfObjectEaten)((n, e) => e.FoodPoints * 4), (h, o) => (n, e) => h(o, n, e))(slugcatIndex, eatenobject);

    public static bool SlugcatCanMaul(Name slugcat) => ModManager.MSC && slugcat == MoreSlugcatsEnums.SlugcatStatsName.Artificer;

    public class Name : ExtEnum
    {
        public static readonly Name White = new("White", true);

        public Name(string value, bool register = false) : base(value, register) { }
    }
}

public class Player : Creature
{
    public SlugcatStats slugcatStats;
    public int foodInStomach;
    public int quarterFood;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
        // The body always gives White stats here, whereas the game makes the stats of the slugcat
        // being played.
        Hooks.Chain(On.Player.ctor, (On.Player.orig_ctor)((self, a, w) => self.slugcatStats = new SlugcatStats()), (h, o) => (self, a, w) => h(o, self, a, w))(this, abstractCreature, world);
    }

    public SlugcatStats.Name SlugCatClass => slugcatStats.name;

    /// <summary>
    /// Four quarter pips make a pip.
    /// </summary>
    public void AddQuarterFood()
    {
        if (++quarterFood == 4)
        {
            quarterFood = 0;
            foodInStomach++;
        }
    }

    /// <summary>
    /// The game's own body adds what the object nourishes this slugcat, in quarter pips.
    /// </summary>
    public void ObjectEaten(IPlayerEdible edible) => Hooks.Chain(On.Player.ObjectEaten, (On.Player.orig_ObjectEaten)((self, e) =>
    {
        for (int i = SlugcatStats.NourishmentOfObjectEaten(self.slugcatStats.name, e); i > 0; i--)
        {
            self.AddQuarterFood();
        }
    }), (h, o) => (self, e) => h(o, self, e))(this, edible);

    /// <summary>
    /// The body checks only that the creature is dead; the game's method has further rules on which
    /// creatures a slugcat may eat.
    /// </summary>
    public bool CanEatMeat(Creature crit) => Hooks.Chain(On.Player.CanEatMeat, (On.Player.orig_CanEatMeat)((self, c) => c.dead), (h, o) => (self, c) => h(o, self, c))(this, crit);

    public ObjectGrabability Grabability(PhysicalObject obj) => Hooks.Chain(On.Player.Grabability, (On.Player.orig_Grabability)((self, ob) => ob is Creature ? ObjectGrabability.Drag : ObjectGrabability.OneHand), (h, o) => (self, ob) => h(o, self, ob))(this, obj);

    public void SlugcatGrab(PhysicalObject obj, int graspUsed) => Hooks.Chain(On.Player.SlugcatGrab, (On.Player.orig_SlugcatGrab)((self, ob, g) => self.grasps[g] = new Grasp(self, ob, g)), (h, o) => (self, ob, g) => h(o, self, ob, g))(this, obj, graspUsed);

    public enum ObjectGrabability
    {
        OneHand,
        Drag
    }
}

/// <summary>
/// Eaten whole in one bite.
/// </summary>
public class Fly : Creature, IPlayerEdible
{
    public Fly(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }

    public int FoodPoints => 1;

    public void BitByPlayer(Creature.Grasp grasp, bool eu)
    {
        (grasp.grabber as Player).ObjectEaten(this);
        grasp.Release();
        Destroy();
    }
}

public class Spider : Creature
{
    public Spider(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
}

public class Leech : Creature
{
    public Leech(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
}

public class Spear : PhysicalObject
{
    public Creature thrownBy;
    public bool needle;

    public Spear(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject) { }

    /// <summary>
    /// A needle feeds the slugcat that threw it.
    /// </summary>
    public bool Spear_NeedleCanFeed() => needle && thrownBy is Player;

    public void TryImpaleSmallCreature(Creature smallCrit) => new AbstractPhysicalObject.AbstractObjectStick(abstractPhysicalObject, smallCrit.abstractCreature);

    public void HitSomethingWithoutStopping(PhysicalObject obj, BodyChunk chunk, PhysicalObject.Appendage appendage) => Hooks.Chain(On.Spear.HitSomethingWithoutStopping, (On.Spear.orig_HitSomethingWithoutStopping)((self, ob, c, a) => Debug.Log("Spear passes through " + ob)), (h, o) => (self, ob, c, a) => h(o, self, ob, c, a))(this, obj, chunk, appendage);
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public FSprite[] sprites;

        public SpriteLeaser(int count)
        {
            sprites = Enumerable.Range(0, count).Select(i => new FSprite()).ToArray();
        }
    }
}

public class FSprite
{
    public bool isVisible;
}

public class SpiderGraphics
{
    public Spider spider;

    public SpiderGraphics(Spider spider)
    {
        this.spider = spider;
    }

    /// <summary>
    /// Sprite 0 is the body, then one per leg (0-3), segment (0-1) and side (0-1).
    /// </summary>
    public int LimbSprite(int i, int j, int k) => 1 + i * 4 + j * 2 + k;

    /// <summary>
    /// The body only makes every sprite visible, whereas the game's method also places the sprites
    /// each frame.
    /// </summary>
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => Hooks.Chain(On.SpiderGraphics.DrawSprites, (On.SpiderGraphics.orig_DrawSprites)((self, l, r, t, c) =>
    {
        foreach (FSprite sprite in l.sprites)
        {
            sprite.isVisible = true;
        }
    }), (h, o) => (self, l, r, t, c) => h(o, self, l, r, t, c))(this, sLeaser, rCam, timeStacker, camPos);
}

public class LeechGraphics
{
    public Leech leech;

    public LeechGraphics(Leech leech)
    {
        this.leech = leech;
    }

    /// <summary>
    /// The body's radius from head (0) to tail (1), thinning towards the tail.
    /// </summary>
    public float Radius(float bodyPos) => Hooks.Chain(On.LeechGraphics.Radius, (On.LeechGraphics.orig_Radius)((self, p) => 2f - p), (h, o) => (self, p) => h(o, self, p))(this, bodyPos);
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static readonly SlugcatStats.Name Artificer = new("Artificer", true);
            public static readonly SlugcatStats.Name Saint = new("Saint", true);
            public static readonly SlugcatStats.Name Sofanthiel = new("Sofanthiel", true);
        }
    }

    public static class DLCSharedEnums
    {
        public static class CreatureTemplateType
        {
            public static readonly CreatureTemplate.Type JungleLeech = new("JungleLeech", true);
        }
    }

    public static class GourmandCombos
    {
        public static Dictionary<CreatureTemplate.Type, int> critsLibrary = new() { [CreatureTemplate.Type.Fly] = 0 };
        // A critter row per library entry; the object grid has one column, the dangle fruit.
        public static CraftDat[,] craftingGrid_CritterObjects = new CraftDat[critsLibrary.Count, 1];
        public static CraftDat[,] craftingGrid_CrittersOnly = new CraftDat[critsLibrary.Count, critsLibrary.Count];

        /// <summary>
        /// What crafting two things together gives.
        /// </summary>
        public struct CraftDat
        {
            public AbstractPhysicalObject.AbstractObjectType type;
            public CreatureTemplate.Type crit;
        }

        /// <summary>
        /// Writes cell [a, b] of table 1 (critter x object) or table 2 (critter x critter).
        /// </summary>
        public static void SetLibraryData(int a, int b, int table, AbstractPhysicalObject.AbstractObjectType type, CreatureTemplate.Type crit = null)
        {
            (table == 1 ? craftingGrid_CritterObjects : craftingGrid_CrittersOnly)[a, b] = new CraftDat { type = type, crit = crit };
        }
    }
}
