/*
 * Warp tests driven end to end through the stubbed room. A WarpSlug on the ledge throws a spear
 * into the right wall, and jump-back presses move it onto the spear. Cooldown and burden counters,
 * crack and marker effects, the chest mark's colour and its sprite order are checked along the
 * way. Other tests cover plugin load, the options tab defaults, which players get warp state,
 * tracking of the latest spear, head sprites and movement-system flips. Settings are switched
 * through Plugin.菜单, which GameTest renews for every test.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.Remix.MixedUI;
using UnityEngine;
using Xunit;
using 发光胸毛猫.code;
using 扔矛瞬移;

public class WarpTests : GameTest
{
    [Fact]
    public void LoadRegistersOptionsAndHooks()
    {
        Assert.IsType<RemixMenu>(MachineConnector.GetRegisteredOI("瞬移矛猫"));
        Player player = NewPlayer();
        // A cooldown of 3 reads 2 after one room update, so the mod's hooks are in place and count
        // down once per tick.
        User(player).WarpCD = 3;
        Tick(player, default, 1);
        Assert.Equal(2, User(player).WarpCD);
    }

    [Fact]
    public void OptionsTabBindsTheSevenSettings()
    {
        Plugin.菜单.Initialize();
        OpTab tab = Assert.Single(Plugin.菜单.Tabs);
        Assert.Equal("WarpSlug Game Setting", tab.name);
        Assert.Equal(7, tab.items.OfType<OpLabel>().Count());
        // Checkbox defaults and the slider's int default share one object dictionary, so the
        // comparison checks each key with its boxed value.
        Dictionary<string, object> defaults = tab.items.OfType<OpCheckBox>().ToDictionary(box => box.cfg.key, box => (object)box.cfg.defaultValue);
        OpSliderTick slider = Assert.Single(tab.items.OfType<OpSliderTick>());
        defaults[slider.cfg.key] = slider.cfg.defaultValue;
        Assert.Equal(20, slider.max);
        Assert.Equal(new Dictionary<string, object>
        {
            ["WarpSlug_EasySeeUI_Bool_Checkbox"] = true, ["WarpSlug_EasySeeUI_Bool_Checkbox02"] = true, ["动作系统"] = true,
            ["负担系统"] = true, ["星星"] = false, ["全猫通用"] = false, ["WarpSlug_Damage_Float_Checkbox"] = 5
        }, defaults);
    }

    [Fact]
    public void WarpSlugFileGivesTheFeature()
    {
        Player warpSlug = NewPlayer(), plain = NewPlayer("White");
        Assert.True(Plugin.瞬移.TryGet(warpSlug, out bool value) && value);
        Assert.False(Plugin.瞬移.TryGet(plain, out _));
        Assert.NotNull(User(warpSlug));
        Assert.True(发光胸毛猫.胸毛.胸毛.瞬移角色库.TryGetValue(warpSlug, out _));
        Assert.Null(User(plain));
        // The switch is set after the first White player was made, and the test checks warp state
        // on a newly spawned White.
        Plugin.菜单.全猫通用.Value = true;
        Assert.NotNull(User(NewPlayer("White")));
    }

    [Fact]
    public void ThrowTracksTheLatestSpear()
    {
        Spear first = NewSpear(new Vector2(100f, 210f)), second = NewSpear(new Vector2(100f, 210f));
        Player player = NewPlayer();
        player.Grab(first, 0);
        player.Grab(second, 1);
        // One throw tick with spears in both hands throws first. It is expected to take the
        // player's shortcut colour and a damage bonus of 10/19.
        Tick(player, ThrowRight, 1);
        Assert.Equal(player.ShortCutColor(), first.color);
        Assert.Equal(10f / 19f, first.spearDamageBonus, 5);
        Tick(player, default, 1);
        // After one idle tick a second throw moves tracking to second, and first turns back to the
        // palette's black.
        Tick(player, ThrowRight, 1);
        Assert.Same(second, User(player).spear);
        Assert.Equal(room.game.cameras[0].currentPalette.blackColor, first.color);
        Assert.Equal(player.ShortCutColor(), second.color);
    }

    [Fact]
    public void JumpBackWarpsToTheSpear()
    {
        Player player = ThrownSpearUser(out Spear spear);
        Vector2 start = player.mainBodyChunk.pos;
        Tick(player, JumpBack, 1);
        Assert.All(player.bodyChunks, chunk => Assert.Equal((spear.firstChunk.pos, spear.firstChunk.pos), (chunk.pos, chunk.lastPos)));
        Assert.Equal((WarpSpearUser.CD间隔, WarpSpearUser.疲惫恢复所需帧), (User(player).WarpCD, User(player).WarpBurden));
        裂缝2 crack = Assert.Single(room.objects.OfType<裂缝2>());
        // The crack runs from the start x to the spear and lives 60. No stars appear because 星星
        // defaults to false.
        Assert.Equal((start.x, spear.firstChunk.pos, 60), (crack.startPos.x, crack.endPos, crack.life));
        Assert.Empty(room.objects.OfType<特效.星星>());
    }

    [Fact]
    public void RefusedPressesChargeNothing()
    {
        Player player = ThrownSpearUser(out _);
        // Four refusals follow, each with a fresh thrower in the same room. The first is a jump
        // with no direction, the second a burden one over 瞬移次数上限, the third a spear back in hand
        // and the fourth the ability switched off. None may start the cooldown.
        Tick(player, Press, 1);
        Assert.Equal(0, User(player).WarpCD);
        player = ThrownSpearUser(out _);
        User(player).WarpBurden = WarpSpearUser.瞬移次数上限 + 1;
        Tick(player, JumpBack, 1);
        Assert.Equal((0, WarpSpearUser.瞬移次数上限), (User(player).WarpCD, User(player).WarpBurden));
        player = ThrownSpearUser(out Spear spear);
        player.Grab(spear, 0);
        Tick(player, JumpBack, 1);
        Assert.Equal(0, User(player).WarpCD);
        Plugin.菜单.瞬移技能开关.Value = false;
        player = ThrownSpearUser(out _);
        Tick(player, JumpBack, 1);
        Assert.Equal(0, User(player).WarpCD);
    }

    [Fact]
    public void ThreeQuickWarpsThenRefused()
    {
        Player player = ThrownSpearUser(out _);
        Tick(player, JumpBack, 1);
        Tick(player, default, 1);
        Tick(player, JumpBack, 1);
        // The second press comes while the first warp's cooldown runs and is refused, so both
        // counters sit two ticks below their post-warp values.
        Assert.Equal((WarpSpearUser.CD间隔 - 2, WarpSpearUser.疲惫恢复所需帧 - 2), (User(player).WarpCD, User(player).WarpBurden));
        Tick(player, default, 2);
        for (int i = 0; i < 3; i++)
        {
            Tick(player, JumpBack, 1);
            Tick(player, default, 4);
        }
        Assert.Equal(3, room.objects.OfType<裂缝2>().Count());
        player.canJump = 5;
        player.animation = Player.AnimationIndex.Flip;
        // With WarpCD at 2, UpdateAnimation keeps the flip. At 0 the animation falls back to None.
        User(player).WarpCD = 2;
        player.UpdateAnimation();
        Assert.Equal(Player.AnimationIndex.Flip, player.animation);
        User(player).WarpCD = 0;
        player.UpdateAnimation();
        Assert.Equal(Player.AnimationIndex.None, player.animation);
    }

    [Fact]
    public void StarsBurstWhenEnabled()
    {
        Plugin.菜单.星星.Value = true;
        Player player = ThrownSpearUser(out _);
        Tick(player, JumpBack, 1);
        Assert.Equal(5, room.objects.OfType<特效.星星>().Count());
    }

    [Fact]
    public void JumpAgainstTheThrowFlips()
    {
        Player player = NewPlayer();
        // Jump reads input[0] directly, so no room update is needed. x = 1 keeps None, and x = -1
        // (JumpBack) gives Flip.
        player.input[0] = new Player.InputPackage(1, 0, true, false, false);
        player.Jump();
        Assert.Equal(Player.AnimationIndex.None, player.animation);
        player.input[0] = JumpBack;
        player.Jump();
        Assert.Equal(Player.AnimationIndex.Flip, player.animation);
    }

    [Fact]
    public void MarkerShowsWhileWarpIsReady()
    {
        Player player = ThrownSpearUser(out Spear spear);
        矛标记特效 marker = Assert.Single(room.objects.OfType<矛标记特效>());
        // Once thrown, the marker runs from the spear to the body, lives 50 and uses Mark.
        Assert.Equal((spear.firstChunk.pos, player.mainBodyChunk.pos, 50, Mark), (marker.startPos, marker.endPos, marker.life, marker.标记颜色));
        Tick(player, JumpBack, 1);
        Assert.Empty(room.objects.OfType<矛标记特效>());
        // Ten idle ticks after the warp bring one marker back, and taking the spear in hand
        // removes it within a tick.
        Tick(player, default, 10);
        Assert.Single(room.objects.OfType<矛标记特效>());
        player.Grab(spear, 0);
        Tick(player, default, 1);
        Assert.Empty(room.objects.OfType<矛标记特效>());
        spear.ChangeMode(Weapon.Mode.StuckInWall);
        // With the spear back in the wall and a free hand, turning 瞬移矛明显提示 off is expected to keep
        // the marker away.
        Plugin.菜单.瞬移矛明显提示.Value = false;
        player.grasps[0] = null;
        Tick(player, default, 1);
        Assert.Empty(room.objects.OfType<矛标记特效>());
    }

    [Fact]
    public void ChestMarkSitsBehindSpriteNineAndDimsDuringCooldown()
    {
        Player player = ThrownSpearUser(out _);
        FSprite[] sprites = Sprites(player.graphicsModule);
        TriangleMesh chest = Assert.IsType<TriangleMesh>(sprites[12]);
        Assert.Equal(15, chest.vertices.Length);
        // Sprite 12 is the 15-vertex chest mesh, placed directly before sprite 9 in the same
        // container so that it draws behind it.
        Assert.Equal(chest.container.children.IndexOf(sprites[9]) - 1, chest.container.children.IndexOf(chest));
        Tick(player, default, 20);
        Assert.Equal(Mark.b, chest.color.b, 2);
        Tick(player, JumpBack, 1);
        Assert.Equal(room.game.cameras[0].currentPalette.blackColor, User(player).玩家胸毛信息.变换颜色);
        // Mark.b is 1, so during the cooldown the chest's blue is expected near 0.7, and the
        // mark's target colour becomes the palette's black.
        Assert.Equal(Mark.b * 0.7f, chest.color.b, 2);
    }

    [Fact]
    public void WarpSlugDrawsHeadB()
    {
        Player warpSlug = NewPlayer(), plain = NewPlayer("White");
        Tick(warpSlug, default, 1);
        // One room update lets both graphics modules draw: the WarpSlug shows HeadB0 and the White
        // player HeadA0.
        Assert.Equal("HeadB0", Head(warpSlug).element.name);
        Assert.Equal("HeadA0", Head(plain).element.name);
    }

    /// <summary>
    /// Sprite 3 of the player's leaser is the head sprite.
    /// </summary>
    FSprite Head(Player player) => Sprites(player.graphicsModule)[3];

    [Fact]
    public void MovementSystemTurnsJumpsIntoFlips()
    {
        Player player = NewPlayer(), plain = NewPlayer("White");
        foreach (Player each in new[] { player, plain })
        {
            each.input[0] = new Player.InputPackage(1, 0, false, false, false);
            each.animation = Player.AnimationIndex.RocketJump;
            each.UpdateAnimation();
        }
        // Holding right out of a rocket jump turns the WarpSlug into a flip with slideDirection -1
        // and initSlideCounter 30. The White player keeps RocketJump.
        Assert.Equal((Player.AnimationIndex.Flip, -1, 30), (player.animation, player.slideDirection, player.initSlideCounter));
        Assert.Equal(Player.AnimationIndex.RocketJump, plain.animation);
        player.bodyChunks[1].vel = new Vector2(-2f, 0f);
        player.bodyChunks[0].vel = new Vector2(-2f, 0f);
        player.UpdateAnimation();
        // With both chunks moving left at 2, the test expects slideCounter 3 and slideDirection
        // still -1.
        Assert.Equal((3, -1), (player.slideCounter, player.slideDirection));
        (player.animation, player.canJump, player.wantToJump) = (Player.AnimationIndex.CrawlTurn, 5, 5);
        player.bodyChunks[1].vel = new Vector2(2f, 0f);
        player.UpdateAnimation();
        // A crawl turn with canJump and wantToJump at 5 and chunk 1 moving right is expected to
        // give slideCounter 5 and a standing player.
        Assert.Equal((5, true), (player.slideCounter, player.standing));
        player.animation = Player.AnimationIndex.None;
        player.Collide(plain, 0, 0);
        // Colliding with another player from no animation starts a flip. With 动作系统 off, RocketJump
        // stays as it is.
        Assert.Equal(Player.AnimationIndex.Flip, player.animation);
        Plugin.菜单.动作系统.Value = false;
        player.animation = Player.AnimationIndex.RocketJump;
        player.UpdateAnimation();
        Assert.Equal(Player.AnimationIndex.RocketJump, player.animation);
    }
}
