/*
 * Shared xUnit scaffolding for the game tests. A collection fixture loads the mod folder beside
 * the test binaries, registers each SlugBase JSON under its slugbase folder, enables the plugin
 * and then runs RainWorld's mod init. GameTest gives each test a fresh world, room and options
 * menu. It also provides helpers to spawn players and spears, step the room with a held input,
 * read a drawable's leased sprites and look up a player's warp state.
 */
using System;
using System.IO;
using System.Linq;
using SlugBase;
using UnityEngine;
using Xunit;
using 发光胸毛猫.code;
using 扔矛瞬移;

// Loads the mod once per process, as the host does: hooks are process-wide.
public class GameFixture
{
    public GameFixture()
    {
        ModManager.Mod mod = ModManager.LoadMod(Path.Combine(AppContext.BaseDirectory, "mod"));
        foreach (string file in Directory.GetFiles(Path.Combine(mod.path, "slugbase"), "*.json")) SlugBaseCharacter.Register(file);
        new Plugin().OnEnable();
        // OnModsInit runs after OnEnable, and LoadRegistersOptionsAndHooks expects the options
        // interface to be registered by then.
        new RainWorld().OnModsInit();
    }
}

/// <summary>
/// xUnit builds one GameFixture for every class in collection "game" and runs those classes one
/// after another, so no two tests touch the static hooks and settings at once.
/// </summary>
[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

// Each test gets default settings and a room 800 x 400 walled in by solid tiles, with a ledge 200 high at its left.
[Collection("game")]
public abstract class GameTest
{
    /// <summary>
    /// Arguments run x, y, jump, throw, pick up. JumpBack jumps with x = -1, against ThrowRight's x
    /// = 1.
    /// </summary>
    protected static readonly Player.InputPackage Press = new(0, 0, true, false, false), JumpBack = new(-1, 0, true, false, false);
    protected static readonly Player.InputPackage ThrowRight = new(1, 0, false, true, false), PickUp = new(0, 0, false, false, true);
    protected static readonly Color Mark = new(0x3C / 255f, 0xC8 / 255f, 1f);
    protected readonly World world = new();
    protected readonly Room room = new(new RainWorldGame(), 40, 20);

    protected GameTest()
    {
        // Plugin.菜单 is static, so a fresh RemixMenu per test keeps a setting switched in one test
        // from reaching the next.
        Plugin.菜单 = new RemixMenu();
        // With 20-unit tiles (40 by 20 for 800 by 400), columns 0 to 5 and rows 0 to 9 fill 120 by
        // 200. Spawns at (100, 210) therefore sit just above the ledge's top.
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 10; y++) room.solidTiles[x, y] = true;
    }

    protected Player NewPlayer(string slugcat = "WarpSlug")
    {
        Player player = new(new AbstractCreature(world, slugcat, new Vector2(100f, 210f)), world);
        room.AddObject(player);
        return player;
    }

    protected Spear NewSpear(Vector2 pos, bool electric = false)
    {
        Spear spear = new(new AbstractSpear(world, pos, electric), world);
        room.AddObject(spear);
        return spear;
    }

    // A WarpSlug on the ledge that has thrown its spear into the right wall.
    protected Player ThrownSpearUser(out Spear spear)
    {
        spear = NewSpear(new Vector2(100f, 210f));
        Player player = NewPlayer();
        player.Grab(spear, 0);
        Tick(player, default, 10);
        Tick(player, ThrowRight, 1);
        Tick(player, default, 20);
        return player;
    }

    protected void Tick(Player player, Player.InputPackage input, int ticks)
    {
        for (int i = 0; i < ticks; i++)
        {
            player.controller = input;
            room.Update();
        }
    }

    /// <summary>
    /// Single throws unless the camera holds exactly one leaser for the drawable.
    /// </summary>
    protected FSprite[] Sprites(IDrawable drawable) => room.game.cameras[0].spriteLeasers.Single(l => l.drawableObject == drawable).sprites;

    protected static WarpSpearUser User(Player player) => Plugin.飞雷神.TryGetValue(player, out WarpSpearUser user) ? user : null;
}
