/*
 * Spear-side tests for the mod. Each test builds spears and players in the shared room and drives
 * them with held inputs or direct calls to hooked Player and Spear methods. It then checks what
 * the mod leaves behind: suspension counters and colours, electric charge, sounds and spawned
 * effect objects, tracked damage, and effect mesh sizes and lifetimes. A plain "White" player
 * often serves as the control that the mod should leave alone.
 */
using System.Linq;
using MoreSlugcats;
using SpearThrowAndBlink.能力相关.SlowSpear;
using UnityEngine;
using Xunit;
using 扔矛瞬移;
using static MoreSlugcats.LightningMachine;

public class SpearTests : GameTest
{
    [Fact]
    public void HoldingPickUpWithAFreeHandSuspendsTheSpear()
    {
        Spear spear = NewSpear(new Vector2(100f, 210f)), plainSpear = NewSpear(new Vector2(100f, 210f));
        Player player = NewPlayer(), plain = NewPlayer("White");
        player.Grab(spear, 0);
        plain.Grab(plainSpear, 0);
        // Both players press pick up with a free hand in the same update, so the White player's
        // spear is the control. Only the WarpSlug's spear is expected to be suspended, with a
        // single Impact.
        player.controller = plain.controller = PickUp;
        room.Update();
        Assert.Equal((8000, Mark), (spear.SuspendedSpearData().suspendeCount, spear.SuspendedSpearData().color));
        Assert.Single(room.objects.OfType<Impact>());
        Assert.Equal(0, plainSpear.SuspendedSpearData().suspendeCount);
    }

    [Fact]
    public void CraftingChargesAnEmptyElectricSpear()
    {
        Spear spear = NewSpear(new Vector2(100f, 210f), electric: true);
        Player player = NewPlayer();
        player.Grab(spear, 0);
        // With full submersion the test expects the underwater shock and the spasm on the holder
        // alongside the zap. It also expects a charge of 1 and no suspension.
        player.Submersion = 1f;
        player.SpitUpCraftedObject();
        Assert.Equal(1, ((AbstractSpear)spear.abstractPhysicalObject).electricCharge);
        Assert.Equal(0, spear.SuspendedSpearData().suspendeCount);
        Assert.Equal(SoundID.Zapper_Zap, Assert.Single(room.playedSounds));
        Assert.Single(room.objects.OfType<ZapCoil.ZapFlash>());
        Assert.Single(room.objects.OfType<UnderwaterShock>());
        Assert.Same(player, Assert.Single(room.objects.OfType<CreatureSpasmer>()).crit);
    }

    [Fact]
    public void AnEdibleInHandKeepsTheBaseAnswer()
    {
        Player player = NewPlayer();
        player.Grab(NewSpear(new Vector2(100f, 210f)), 0);
        Assert.Same(AbstractPhysicalObject.AbstractObjectType.Spear, player.CraftingResults());
        Assert.True(player.GraspsCanBeCrafted());
        // A dangle fruit in the other hand is expected to give the base answers: a null result and
        // no crafting.
        player.Grab(new DangleFruit(new AbstractPhysicalObject(world, AbstractPhysicalObject.AbstractObjectType.DangleFruit, Vector2.zero)), 1);
        Assert.Null(player.CraftingResults());
        Assert.False(player.GraspsCanBeCrafted());
    }

    [Fact]
    public void SuspendedSpearSlowsExplodesAndRecovers()
    {
        Spear spear = NewSpear(new Vector2(100f, 210f));
        Player player = NewPlayer();
        player.Grab(spear, 0);
        // A count of 3 runs out quickly. On the throw tick the spear flies level at 12 with
        // lowered gravity. Two ticks later the test expects two explosions, gravity 0.9 and the
        // count back at 0.
        spear.SuspendedSpearData().suspendeCount = 3;
        Tick(player, ThrowRight, 1);
        Assert.Equal((0.4501f, 1f), (spear.gravity, spear.overrideExitThrownSpeed));
        Assert.Equal(new Vector2(12f, 0f), spear.firstChunk.vel);
        Tick(player, default, 2);
        Assert.Equal(2, room.objects.OfType<Explosion>().Count());
        Assert.Equal((0.9f, 0f, 0), (spear.gravity, spear.overrideExitThrownSpeed, spear.SuspendedSpearData().suspendeCount));
    }

    [Fact]
    public void SuspendedSpearSparksAtNearbyTerrain()
    {
        // x = 790 is 10 units from the right edge of the 800-wide room, against the wall tiles.
        Spear spear = NewSpear(new Vector2(790f, 100f));
        spear.ChangeMode(Weapon.Mode.StuckInWall);
        spear.SuspendedSpearData().suspendeCount = 8000;
        spear.SuspendedSpearData().color = Mark;
        // The loop stops at the first spark or after 200 updates, so a spear that never sparks
        // fails the Single check instead of hanging.
        for (int i = 0; i < 200 && !room.objects.OfType<特效.再版闪电>().Any(); i++) room.Update();
        LightningBolt lightning = Assert.Single(room.objects.OfType<特效.再版闪电>());
        Color.RGBToHSV(Mark, out float hue, out _, out _);
        Assert.Equal((spear.firstChunk.pos, hue, 20f), (lightning.target, lightning.lightningType, lightning.lifeTime));
        Assert.True(room.GetTile(lightning.from).Solid);
        Assert.Equal(Mark, room.objects.OfType<Impact>().Single().color);
    }

    [Fact]
    public void WarpSlugCatchesAThrownWeapon()
    {
        Spear spear = NewSpear(new Vector2(300f, 300f));
        spear.ChangeMode(Weapon.Mode.Thrown);
        Assert.False(NewPlayer("White").CanIPickThisUp(spear));
        Assert.True(NewPlayer().CanIPickThisUp(spear));
    }

    [Fact]
    public void WarpUserHitsAddTrackedDamage()
    {
        Player thrower = NewPlayer(), target = NewPlayer("White");
        Spear spear = NewSpear(new Vector2(300f, 300f));
        (spear.thrownBy, spear.spearDamageBonus) = (thrower, 0.25f);
        // A WarpSlug thrower with a 0.25 bonus is expected to leave tracked damage of -0.25. After
        // a second hit with bugSpear set, the expected value is 1.0, both to 5 decimals.
        spear.HitSomething(new SharedPhysics.CollisionResult { obj = target }, false);
        Assert.Equal(-0.25, target.playerState.permanentDamageTracking, 5);
        spear.bugSpear = true;
        spear.HitSomething(new SharedPhysics.CollisionResult { obj = target }, false);
        Assert.Equal(1.0, target.playerState.permanentDamageTracking, 5);
    }

    [Fact]
    public void EffectsBuildTheirMeshesAndExpire()
    {
        Vector2 a = new(300f, 300f), b = new(350f, 300f);
        特效.星星.固定星(room, a, 5, Mark, 10f, null);
        (CosmeticSprite effect, int sprites, int vertices, int updates)[] effects =
        {
            (room.objects.OfType<特效.星星>().Single(), 1, 12, 2),
            (new 裂缝(a, b, 1f, 40), 4, 8, 11),
            (new 裂缝2(a, b, 1f, 60), 4, 8, 31),
            (new Crack(a, b, 1f, 45), 2, 4, 16),
            (new 矛标记特效(a, b, 1f, 50), 2, 4, 1),
            (new 矛标记特效2(a, b, 1f, 50), 4, 8, 12),
            (new 矛标记特效3(a, b, 1f, 50), 4, 8, 12),
        };
        foreach ((CosmeticSprite effect, int sprites, int vertices, int updates) in effects)
        {
            // Only the star is already in the room, placed there by 固定星, so the other effects are
            // added here to get their leasers.
            if (effect.room == null) room.AddObject(effect);
            FSprite[] leased = Sprites(effect);
            Assert.Equal(sprites, leased.Length);
            Assert.All(leased, sprite => Assert.Equal(vertices, ((TriangleMesh)sprite).vertices.Length));
            int count = 0;
            // The 400 cap ends the loop for an effect that never expires, and that effect then
            // fails the count check.
            while (!effect.slatedForDeletetion && count < 400)
            {
                effect.Update(false);
                count++;
            }
            Assert.Equal(updates, count);
        }
        特效.星星.彩色星星(room, a);
        特效.星星 star = room.objects.OfType<特效.星星>().Last();
        Assert.InRange(star.pointed, 2, 5);
        // A star's mesh has two vertices per point plus two, so the 5-point star above gives 12.
        // 彩色星星 picks between 2 and 5 points.
        Assert.Equal(star.pointed * 2 + 2, ((TriangleMesh)Sprites(star)[0]).vertices.Length);
    }
}
