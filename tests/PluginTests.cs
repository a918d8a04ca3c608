/*
 * Tests the plug-in against the game's own types. A shared fixture loads it once with two
 * companion mods active, and each test first sets every creature value to 1 and turns the
 * challenge and eighth-pip switches off. A small Scene builds one room with a player in it, in
 * which creatures are realized, grabbed, bitten and eaten. Results are read from the stomach in
 * quarter pips, the settings tab, the Gourmand crafting tables, the storage companion's list and
 * Debug.log, where played sounds appear as "Sound " lines. Tests run one at a time because they
 * change static state.
 */
using System.Collections.Generic;
using System.Linq;
using BepInEx.Configuration;
using DontEatTheSpiders;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the plug-in once, as the loader and the game do.
/// </summary>
public class Loaded
{
    public readonly RainWorld rainWorld = new();
    /// <summary>
    /// Every creature value as loading left it, captured before any test calls Configure, so a test
    /// can check the starting values.
    /// </summary>
    public readonly List<float> defaults;

    public Loaded()
    {
        // The flags and the two companion mod ids are set before Awake, because the load test
        // expects Awake to find them: it sets batStorage and logs that eighth pips were found.
        ModManager.MSC = true;
        ModManager.DLCShared = true;
        ModManager.ActiveMods.Add(new ModManager.Mod { id = "t1ws.batflystorage" });
        ModManager.ActiveMods.Add(new ModManager.Mod { id = "eighthfoodpoints" });
        new DontEatTheSpiders.DontEatTheSpiders().Awake();
        // Mod init and then post-init run in the game's order, after Awake.
        rainWorld.OnModsInit();
        rainWorld.PostModsInit();
        defaults = DETSConfig.configurables.Values.Select(c => c.Value).ToList();
    }
}

/// <summary>
/// A story game with one room and a player in it.
/// </summary>
public class Scene
{
    public readonly World world = new();
    /// <summary>
    /// The single room built from abstract room 0; Abstract defaults to that index, so realized
    /// creatures land here.
    /// </summary>
    public readonly Room room;
    public readonly Player player;

    public Scene()
    {
        world.abstractRooms.Add(new AbstractRoom(0));
        room = new Room(new RainWorldGame(new ProcessManager()), world, world.abstractRooms[0]);
        player = (Player)Realize(CreatureTemplate.Type.Slugcat);
        // The player is given a PlayerState after being realized and added to the room.
        player.abstractCreature.state = new PlayerState(0);
    }

    /// <summary>
    /// The creature is placed at the given room index. A test uses index 7, for which the world has
    /// no room, to check that realizing then yields nothing.
    /// </summary>
    public AbstractCreature Abstract(CreatureTemplate.Type type, int roomIndex = 0) => new(world, StaticWorld.GetCreatureTemplate(type), null, new WorldCoordinate(roomIndex, 0, 0, 0), new EntityID());

    /// <summary>
    /// Realizes the creature and adds it to the room, so room updates reach it and the player can
    /// grab it.
    /// </summary>
    public Creature Realize(CreatureTemplate.Type type)
    {
        AbstractCreature creature = Abstract(type);
        creature.Realize();
        room.AddObject(creature.realizedCreature);
        return creature.realizedCreature;
    }

    /// <summary>
    /// Grabs with hand 0 and bites through that grasp. The default of two bites is what the bite
    /// test shows is needed to finish a spider or leech.
    /// </summary>
    public void Bite(Creature creature, int times = 2)
    {
        player.SlugcatGrab(creature, 0);
        for (int i = 0; i < times; i++)
        {
            (creature as IPlayerEdible).BitByPlayer(player.grasps[0], false);
        }
    }

    public Creature Eat(CreatureTemplate.Type type)
    {
        Creature creature = Realize(type);
        Bite(creature);
        return creature;
    }

    /// <summary>
    /// Stomach contents in quarter pips, e.g. 1 full pip plus 2 quarters gives 1 * 4 + 2 = 6.
    /// </summary>
    public int Quarters => player.foodInStomach * 4 + player.quarterFood;
}

public class PluginTests : IClassFixture<Loaded>
{
    private readonly Loaded loaded;

    /// <summary>
    /// xUnit builds a new instance for each test, so this Configure call resets the shared static
    /// settings before every test, whatever the previous test left.
    /// </summary>
    public PluginTests(Loaded loaded)
    {
        this.loaded = loaded;
        Configure(1f);
    }

    /// <summary>
    /// Sets every creature value to the same number, plus the challenge switch and the eighth-pip
    /// flag.
    /// </summary>
    private static void Configure(float value, bool challenge = false, bool eighths = false)
    {
        foreach (Configurable<float> configurable in DETSConfig.configurables.Values)
        {
            configurable.Value = value;
        }
        DETSConfig.scroungingChallenge.Value = challenge;
        DontEatTheSpiders.DontEatTheSpiders.eighthPips = eighths;
    }

    /// <summary>
    /// Only log entries added after index start, so a test sees just the messages it caused.
    /// </summary>
    private static List<string> LogSince(int start) => Debug.log.Skip(start).ToList();

    [Fact]
    public void LoadRegistersSettingsCompanionsSoundAndCrafting()
    {
        Assert.Same(DontEatTheSpiders.DontEatTheSpiders.options, MachineConnector.registered["donteatthespiders"]);
        Assert.True(DontEatTheSpiders.DontEatTheSpiders.batStorage);
        Assert.Contains("DETS found eighth pips", Debug.log);
        Assert.Single(ExtEnum.registered, e => e is SoundID && e.ToString() == "DETSSound");
        Assert.True(GourmandCombos.critsLibrary.ContainsKey(CreatureTemplate.Type.Spider));

        // Mod init runs a second time, and the test expects it to keep the same options object and
        // not grow the crafting grid past 5 rows.
        DETSConfig options = DontEatTheSpiders.DontEatTheSpiders.options;
        loaded.rainWorld.OnModsInit();
        Assert.Same(options, DontEatTheSpiders.DontEatTheSpiders.options);
        Assert.Equal(5, GourmandCombos.craftingGrid_CritterObjects.GetLength(0));
        Scene scene = new();
        // At value 1 a two-bite spider still yields 1 quarter after the repeated init.
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(1, scene.Quarters);
    }

    [Fact]
    public void SettingsScreenShowsOneSliderPerCreatureWithinRange()
    {
        // Every slider starts at 1 as loaded.
        Assert.All(loaded.defaults, value => Assert.Equal(1f, value));
        OptionInterface options = MachineConnector.registered["donteatthespiders"];
        options.Initialize();
        List<UIelement> items = options.Tabs[0].items;
        Assert.Equal("Options", options.Tabs[0].name);
        // Ten elements with the challenge off, and no checkbox among them.
        Assert.Equal(10, items.Count);
        Assert.DoesNotContain(items, i => i is OpCheckBox);
        OpLabel leech = items.OfType<OpLabel>().Single(l => l.text == "Leech");
        // Each slider sits 30 units below its label: the label is at y 330 and the slider at y
        // 300.
        Assert.Equal((10f, 330f), (leech.pos.x, leech.pos.y));
        OpFloatSlider slider = (OpFloatSlider)items[items.IndexOf(leech) + 1];
        Assert.Equal(300f, slider.pos.y);
        Assert.Same(DETSConfig.configurables[CreatureTemplate.Type.Leech], slider.cfg);
        Assert.Contains(items, i => i is OpLabel l && l.text == "JungleLeech");
        // The slider's setting is clamped to the range 0 to 8: 12 becomes 8 and -1 becomes 0.
        slider.cfg.Value = 12f;
        Assert.Equal(8f, slider.cfg.Value);
        slider.cfg.Value = -1f;
        Assert.Equal(0f, slider.cfg.Value);

        // With the challenge on, rebuilding the tab adds exactly one checkbox, at x 475.
        Configure(1f, challenge: true);
        options.Initialize();
        Assert.Single(options.Tabs[0].items, i => i is OpCheckBox c && c.pos.x == 475f);
    }

    [Fact]
    public void HoldingTUnlocksTheChallengeOnce()
    {
        OptionInterface options = MachineConnector.registered["donteatthespiders"];
        options.Initialize();
        options.Update();
        Assert.DoesNotContain(options.Tabs[0].items, i => i is OpCheckBox);
        int start = Debug.log.Count;
        // T is held across two updates, yet the test expects one checkbox and a single menu sound,
        // so the unlock happens only once.
        Input.held.Add("t");
        options.Update();
        options.Update();
        Input.held.Remove("t");
        Assert.Single(options.Tabs[0].items, i => i is OpCheckBox c && c.cfg == DETSConfig.scroungingChallenge);
        Assert.Equal(new[] { "Sound MENU_Start_New_Game" }, LogSince(start));
    }

    [Fact]
    public void ConfiguredCreaturesAndWhatSticksToThemAreRealizedEdible()
    {
        Scene scene = new();
        Assert.Equal("EdibleSpider", scene.Realize(CreatureTemplate.Type.Spider).GetType().Name);
        Assert.Equal("EdibleLeech", scene.Realize(CreatureTemplate.Type.SeaLeech).GetType().Name);
        Assert.Equal("EdibleLeech", scene.Realize(DLCSharedEnums.CreatureTemplateType.JungleLeech).GetType().Name);
        AbstractCreature leech = scene.Abstract(CreatureTemplate.Type.Leech);
        AbstractCreature fly = scene.Abstract(CreatureTemplate.Type.Fly);
        // The fly is stuck to the leech before realizing, so realizing the leech also realizes the
        // fly. The leech becomes edible, while the fly stays a plain Fly.
        new AbstractPhysicalObject.AbstractObjectStick(leech, fly);
        leech.Realize();
        Assert.Equal("EdibleLeech", leech.realizedCreature.GetType().Name);
        Assert.IsType<Fly>(fly.realizedCreature);
    }

    [Fact]
    public void ValueZeroGivesTheGameCreatureUnlessTheChallengeIsOnAndNoRoomGivesNothing()
    {
        // At value 0 with the challenge off, the spider stays the game's Spider. With the
        // challenge on it is still made edible.
        Configure(0f);
        Scene scene = new();
        Assert.IsType<Spider>(scene.Realize(CreatureTemplate.Type.Spider));
        Configure(0f, challenge: true);
        Assert.Equal("EdibleSpider", scene.Realize(CreatureTemplate.Type.Spider).GetType().Name);
        AbstractCreature lost = scene.Abstract(CreatureTemplate.Type.Spider, roomIndex: 7);
        lost.Realize();
        Assert.Null(lost.realizedCreature);
    }

    [Fact]
    public void SecondBiteEatsReleasesAndDestroysThreeUpdatesLater()
    {
        int start = Debug.log.Count;
        // Spider and leech are run in that order, which sets the order of the four expected sounds
        // below.
        foreach (CreatureTemplate.Type type in new[] { CreatureTemplate.Type.Spider, CreatureTemplate.Type.Leech })
        {
            Scene scene = new();
            Creature creature = scene.Realize(type);
            scene.Bite(creature, 1);
            // The first bite kills the creature but adds no food.
            Assert.True(creature.dead);
            Assert.Equal(0, scene.Quarters);
            (creature as IPlayerEdible).BitByPlayer(scene.player.grasps[0], false);
            // The second bite adds the food and frees the hand.
            Assert.Equal(1, scene.Quarters);
            Assert.Null(scene.player.grasps[0]);
            scene.room.Update();
            scene.room.Update();
            Assert.Contains(creature, scene.room.updateList);
            // After the second bite the creature survives two room updates and is gone after the
            // third.
            scene.room.Update();
            Assert.DoesNotContain(creature, scene.room.updateList);
        }
        string[] sounds = { "Slugcat_Bite_Fly", "Slugcat_Final_Bite_Fly", "Slugcat_Bite_Slime_Mold", "Slugcat_Bite_Slime_Mold" };
        Assert.Equal(sounds.Select(sound => "Sound " + sound), LogSince(start));
    }

    [Fact]
    public void FoodIsAFlysWorthTimesTheValueInSixteenthsAndLeftoversCarryOver()
    {
        // At value 2 one leech gives 2 quarters.
        Configure(2f);
        Scene scene = new();
        scene.Eat(CreatureTemplate.Type.Leech);
        Assert.Equal(2, scene.Quarters);
        Configure(1.5f);
        // At 1.5, two spiders give 1 and then 2 quarters, 3 in total, so the fraction left over
        // from the first counts toward the second.
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(3, scene.Quarters);
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(5, scene.Quarters);
    }

    [Fact]
    public void EighthPipCompanionPaysInEighths()
    {
        // With eighth pips on, value 0.5 gives nothing on the first spider and one quarter after
        // the second, so the partial amount carries over.
        Configure(0.5f, eighths: true);
        Scene scene = new();
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(0, scene.Quarters);
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(1, scene.Quarters);
    }

    [Fact]
    public void SaintGetsNothingFromEdibleCreatures()
    {
        Scene scene = new();
        scene.player.slugcatStats.name = MoreSlugcatsEnums.SlugcatStatsName.Saint;
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(0, scene.Quarters);
    }

    [Fact]
    public void ScroungingChallengeOverridesTheDiet()
    {
        // With the challenge on, value 8 is ignored: a spider gives 0, a leech gives 1 quarter,
        // and one bite of a fly gives 1 quarter.
        Configure(8f, challenge: true);
        Scene scene = new();
        scene.Eat(CreatureTemplate.Type.Spider);
        Assert.Equal(0, scene.Quarters);
        scene.Eat(CreatureTemplate.Type.Leech);
        Assert.Equal(1, scene.Quarters);
        scene.Bite(scene.Realize(CreatureTemplate.Type.Fly), 1);
        Assert.Equal(2, scene.Quarters);
        Creature corpse = scene.Realize(CreatureTemplate.Type.Spider);
        corpse.Die();
        // With the challenge on, the dead spider cannot be eaten as meat. Turning it off allows it
        // again.
        Assert.False(scene.player.CanEatMeat(corpse));
        Configure(1f);
        Assert.True(scene.player.CanEatMeat(corpse));
        // With the challenge off, the same single fly bite gives a full pip: 2 + 4 = 6 quarters.
        scene.Bite(scene.Realize(CreatureTemplate.Type.Fly), 1);
        Assert.Equal(6, scene.Quarters);
    }

    [Fact]
    public void DeadOrMauledStunnedCreaturesGoInOneHand()
    {
        Scene scene = new();
        Creature spider = scene.Realize(CreatureTemplate.Type.Spider);
        spider.stun = 10;
        // A stunned living spider is only dragged by the default slugcat, but Artificer carries it
        // in one hand. Unstunned it drops back to Drag, and dead it is one-handed again.
        Assert.Equal(Player.ObjectGrabability.Drag, scene.player.Grabability(spider));
        scene.player.slugcatStats.name = MoreSlugcatsEnums.SlugcatStatsName.Artificer;
        Assert.Equal(Player.ObjectGrabability.OneHand, scene.player.Grabability(spider));
        spider.stun = 0;
        Assert.Equal(Player.ObjectGrabability.Drag, scene.player.Grabability(spider));
        spider.Die();
        Assert.Equal(Player.ObjectGrabability.OneHand, scene.player.Grabability(spider));
    }

    [Fact]
    public void SofanthielGrabbingASpiderRarelyPlaysTheSound()
    {
        Scene scene = new();
        Creature spider = scene.Realize(CreatureTemplate.Type.Spider);
        int start = Debug.log.Count;
        // 2000 grabs by the default slugcat play no sound.
        for (int i = 0; i < 2000; i++)
        {
            scene.player.SlugcatGrab(spider, 0);
        }
        Assert.Empty(LogSince(start));
        scene.player.slugcatStats.name = MoreSlugcatsEnums.SlugcatStatsName.Sofanthiel;
        for (int i = 0; i < 2000; i++)
        {
            scene.player.SlugcatGrab(spider, 0);
        }
        // Another 2000 grabs as Sofanthiel must play the custom sound between 3 and 50 times, a
        // loose range for a random outcome.
        Assert.InRange(LogSince(start).Count(l => l == "Sound DETSSound"), 3, 50);
    }

    [Fact]
    public void NeedleFeedsRecordsAndImpalesALivingCreature()
    {
        Configure(4f);
        Scene scene = new();
        Spear spear = new(new AbstractPhysicalObject(scene.world, new WorldCoordinate(0, 0, 0, 0)), scene.world) { needle = true, thrownBy = scene.player };
        scene.room.AddObject(spear);
        Creature spider = scene.Realize(CreatureTemplate.Type.Spider);
        // A needle hit on a living spider at value 4 gives 1 quarter, records the spider in the
        // player's session eats, and sticks the spear to it.
        spear.HitSomethingWithoutStopping(spider, spider.mainBodyChunk, null);
        Assert.Equal(1, scene.Quarters);
        Assert.Equal(new PhysicalObject[] { spider }, scene.room.game.GetStorySession.playerSessionRecords[0].eats);
        Assert.Same(spider.abstractCreature, spear.abstractPhysicalObject.stuckObjects[0].B);
        spider.Die();
        // A second hit on the now dead spider adds no food.
        spear.HitSomethingWithoutStopping(spider, spider.mainBodyChunk, null);
        Assert.Equal(1, scene.Quarters);
    }

    [Fact]
    public void BittenSpidersLoseTheirLegsAndLeechesShrink()
    {
        Scene scene = new();
        Creature spider = scene.Realize(CreatureTemplate.Type.Spider);
        SpiderGraphics graphics = new((Spider)spider);
        // Leaser made with 17 sprite slots, all of them checked for visibility after drawing.
        RoomCamera.SpriteLeaser sLeaser = new(17);
        graphics.DrawSprites(sLeaser, null, 0f, default);
        Assert.All(sLeaser.sprites, s => Assert.True(s.isVisible));
        scene.Bite(spider, 1);
        graphics.DrawSprites(sLeaser, null, 0f, default);
        // After one bite only one sprite stays visible.
        Assert.Equal(1, sLeaser.sprites.Count(s => s.isVisible));

        Creature leech = scene.Realize(CreatureTemplate.Type.Leech);
        LeechGraphics body = new((Leech)leech);
        Assert.True(body.Radius(0.9f) > 0f);
        scene.Bite(leech, 1);
        // After one bite the leech body has no radius at 0.4 but keeps some at 0.3. After the
        // second bite the radius is zero even at 0.
        Assert.True(body.Radius(0.3f) > 0f);
        Assert.Equal(0f, body.Radius(0.4f));
        scene.Bite(leech, 1);
        Assert.Equal(0f, body.Radius(0f));
    }

    [Fact]
    public void GourmandCraftsConfiguredCreaturesWithFliesOrEachOtherIntoDangleFruit()
    {
        Dictionary<CreatureTemplate.Type, int> library = GourmandCombos.critsLibrary;
        // Library index of each configured creature, in the dictionary's order; the test expects 1
        // through 4.
        int[] indexes = DETSConfig.configurables.Keys.Select(c => library[c]).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4 }, indexes);
        Assert.Equal(5, GourmandCombos.craftingGrid_CritterObjects.GetLength(0));
        Assert.Equal((5, 5), (GourmandCombos.craftingGrid_CrittersOnly.GetLength(0), GourmandCombos.craftingGrid_CrittersOnly.GetLength(1)));
        foreach (int crit in indexes)
        {
            // Each configured creature crafted with a fly, or with any configured creature
            // including itself, must give a DangleFruit.
            Assert.Equal(AbstractPhysicalObject.AbstractObjectType.DangleFruit, GourmandCombos.craftingGrid_CrittersOnly[crit, library[CreatureTemplate.Type.Fly]].type);
            Assert.All(indexes, other => Assert.Equal(AbstractPhysicalObject.AbstractObjectType.DangleFruit, GourmandCombos.craftingGrid_CrittersOnly[crit, other].type));
        }
    }

    [Fact]
    public void StorageKeepsEdibleCreaturesOnceAndDropsInedibleOnes()
    {
        List<CreatureTemplate.Type> saved = BatflyStorage.BatflyStorage.savedCreatures;
        // Post-init runs again but Spider must be listed once.
        loaded.rainWorld.PostModsInit();
        Assert.Single(saved, c => c == CreatureTemplate.Type.Spider);
        // At value 0, post-init drops Spider but keeps Leech.
        DETSConfig.configurables[CreatureTemplate.Type.Spider].Value = 0f;
        loaded.rainWorld.PostModsInit();
        Assert.DoesNotContain(CreatureTemplate.Type.Spider, saved);
        Assert.Contains(CreatureTemplate.Type.Leech, saved);
        // With the challenge on, Spider is listed again even at value 0, matching the challenge
        // making value-0 spiders edible.
        Configure(0f, challenge: true);
        loaded.rainWorld.PostModsInit();
        Assert.Contains(CreatureTemplate.Type.Spider, saved);
    }
}
