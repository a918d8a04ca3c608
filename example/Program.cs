// The host: does the plug-in loader's and the game's part through the stand-in in stubs/, then
// prints what came of it.
using System;
using System.Collections.Generic;
using System.Linq;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using UnityEngine;

// These flags and active mods are set before Awake and the mod-init calls, so they are already in
// place when the plug-in starts.
ModManager.MSC = true;
ModManager.DLCShared = true;
ModManager.ActiveMods.Add(new ModManager.Mod { id = "t1ws.batflystorage" });
ModManager.ActiveMods.Add(new ModManager.Mod { id = "eighthfoodpoints" });
new DontEatTheSpiders.DontEatTheSpiders().Awake();
RainWorld rainWorld = new();
// OnModsInit runs before PostModsInit, as the loader orders them, and each call runs every hook
// attached to it.
rainWorld.OnModsInit();
rainWorld.PostModsInit();
Console.WriteLine("Batfly storage keeps: " + string.Join(", ", BatflyStorage.BatflyStorage.savedCreatures));
// This throws unless a spider entry was added during mod init, because the library starts with the
// fly alone.
int spiderCraft = GourmandCombos.critsLibrary[CreatureTemplate.Type.Spider];
Console.WriteLine($"Gourmand crafts a spider and a fly into: {GourmandCombos.craftingGrid_CrittersOnly[spiderCraft, GourmandCombos.critsLibrary[CreatureTemplate.Type.Fly]].type}");

OptionInterface options = MachineConnector.registered["donteatthespiders"];
options.Initialize();
Print(options.Tabs[0].items);
// The count is taken before holding "t", so the printout after Update shows only the elements it
// added. The key is released again so that later code does not see it held.
int shown = options.Tabs[0].items.Count;
Input.held.Add("t");
options.Update();
Input.held.Remove("t");
Console.WriteLine("Holding \"t\" added:");
Print(options.Tabs[0].items.Skip(shown));

RainWorldGame game = new(new ProcessManager());
World world = new();
world.abstractRooms.Add(new AbstractRoom(0));
Room room = new(game, world, world.abstractRooms[0]);
Player player = (Player)Realize(CreatureTemplate.Type.Slugcat);
foreach (CreatureTemplate.Type type in new[] { CreatureTemplate.Type.Spider, CreatureTemplate.Type.Leech })
{
    Creature creature = Realize(type);
    Console.WriteLine($"{type} realized as {creature.GetType().Name}");
    // The casts below expect the realized creature to be IPlayerEdible; otherwise the bite throws.
    player.SlugcatGrab(creature, 0);
    (creature as IPlayerEdible).BitByPlayer(player.grasps[0], false);
    (creature as IPlayerEdible).BitByPlayer(player.grasps[0], false);
    for (int i = 0; i < 3; i++)
    {
        room.Update();
    }
    Console.WriteLine($"Food: {player.foodInStomach} pips and {player.quarterFood} quarter pips; {type} destroyed: {!room.updateList.Contains(creature)}");
}

// Every creature starts in room 0, which is the world's only room. It joins the room's update
// list, so room ticks and destruction reach it.
Creature Realize(CreatureTemplate.Type type)
{
    AbstractCreature creature = new(world, StaticWorld.GetCreatureTemplate(type), null, new WorldCoordinate(0, 0, 0, 0), new EntityID());
    creature.Realize();
    room.AddObject(creature.realizedCreature);
    return creature.realizedCreature;
}

static void Print(IEnumerable<UIelement> elements)
{
    foreach (UIelement element in elements)
    {
        // Labels show only their first line, and sliders show their configurable's current value.
        string text = element switch { OpLabel label => label.text.Split('\n')[0], OpFloatSlider slider => $"value {slider.cfg.Value}", _ => "" };
        Console.WriteLine($"  {element.GetType().Name} at {element.pos} {text}");
    }
}
