// The host's part: loads the mod as the game, BepInEx and SlugBase do, opens its options and plays a short warp.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Menu.Remix.MixedUI;
using SlugBase;
using UnityEngine;
using 扔矛瞬移;

// LoadMod parses modinfo.json in the mod folder beside the executable, adds the mod to
// ModManager.ActiveMods and keeps its id, which later finds the options interface.
ModManager.Mod mod = ModManager.LoadMod(Path.Combine(AppContext.BaseDirectory, "mod"));
Console.WriteLine($"mod {mod.id} \"{mod.name}\" {mod.version}");
// Each JSON file in the mod's slugbase folder is registered as a character; if that folder does
// not exist, Directory.GetFiles throws.
foreach (string file in Directory.GetFiles(Path.Combine(mod.path, "slugbase"), "*.json")) SlugBaseCharacter.Register(file);

// The plug-in class is the first type in the assembly that carries BepInPlugin; First throws if no
// type has it.
Type pluginType = Assembly.Load("SpearThrowAndBlink").GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
object plugin = Activator.CreateInstance(pluginType);
// OnEnable runs before RainWorld.OnModsInit, so any hooks it adds are already in the chain that
// OnModsInit runs.
pluginType.GetMethod("OnEnable").Invoke(plugin, null);
new RainWorld().OnModsInit();

OptionInterface options = MachineConnector.GetRegisteredOI(mod.id);
// Initialize fills the tabs, so it has to run before they are listed.
options.Initialize();
foreach (OpTab tab in options.Tabs)
{
    Console.WriteLine($"options tab \"{tab.name}\"");
    foreach (UIelement element in tab.items)
    {
        Console.WriteLine(element switch
        {
            OpLabel label => $"  label    {label.text}",
            OpCheckBox checkBox => $"  checkbox {checkBox.cfg.key} = {checkBox.cfg.Value}",
            OpSliderTick slider => $"  slider   {slider.cfg.key} = {slider.cfg.Value} (max {slider.max})",
            _ => $"  {element.GetType().Name}"
        });
    }
}

// A room 800 x 400 with a ledge 200 high at its left; the WarpSlug stands on it holding a spear.
World world = new();
// Tiles are 20 units, so 40 x 20 tiles give 800 x 400; columns 0 to 5 make the ledge 120 wide, and
// y 210 puts the player in row 10, just above it.
Room room = new(new RainWorldGame(), 40, 20);
for (int x = 0; x < 6; x++)
    for (int y = 0; y < 10; y++) room.solidTiles[x, y] = true;
Player player = new(new AbstractCreature(world, "WarpSlug", new Vector2(100f, 210f)), world);
Spear spear = new(new AbstractSpear(world, new Vector2(100f, 210f), false), world);
room.AddObject(player);
room.AddObject(spear);
// Grab puts the spear in grasp 0 and switches it to Carried mode.
player.Grab(spear, 0);

Play("start", default, 10);
Play("throw", new Player.InputPackage(1, 0, false, true, false), 20);
Play("jump", new Player.InputPackage(-1, 0, true, false, false), 5);
Play("jump", new Player.InputPackage(-1, 0, true, false, false), 5);

// Input is set only on the first tick of a step and is neutral after that, so a press counts as
// fresh exactly once per step.
void Play(string step, Player.InputPackage input, int ticks)
{
    for (int i = 0; i < ticks; i++)
    {
        player.controller = i == 0 ? input : default;
        room.Update();
    }
    // Plugin.飞雷神 maps the player to its WarpSpearUser, which is read after each step to print
    // WarpCD and WarpBurden.
    WarpSpearUser user = Plugin.飞雷神.TryGetValue(player, out WarpSpearUser found) ? found : null;
    Console.WriteLine($"{step,-6} player at {At(player.mainBodyChunk.pos)}, spear at {At(spear.firstChunk.pos)} ({spear.mode}), WarpCD {user.WarpCD}, WarpBurden {user.WarpBurden}");
}

static string At(Vector2 pos) => $"({pos.x:F0}, {pos.y:F0})";
