// Stand-in for Rain World, the host game: mods, players and their graphics, spears, rooms with a tile grid, the camera,
// effect objects and helpers, with plain rules and nothing rendered. Effect objects only keep what they were given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using RWCustom;
using UnityEngine;

public class ModManager
{
    /// <summary>
    /// Fixed to true here, while the game sets this flag from whether the MoreSlugcats mod is
    /// enabled.
    /// </summary>
    public static bool MSC = true;
    public static readonly List<Mod> ActiveMods = new();

    public class Mod
    {
        public string id, name, version, path;
    }

    public static Mod LoadMod(string path)
    {
        JsonNode info = JsonNode.Parse(File.ReadAllText(Path.Combine(path, "modinfo.json")));
        Mod mod = new() { id = (string)info["id"], name = (string)info["name"], version = (string)info["version"], path = path };
        ActiveMods.Add(mod);
        return mod;
    }
}

public class RainWorld : MonoBehaviour
{
    public void OnModsInit()
    {
        // The base method does nothing here, unlike the game's, which initializes the enabled
        // mods, so any effect comes only from hooks.
        On.RainWorld.orig_OnModsInit orig = _ => { };
        HookChain.Run(On.RainWorld.OnModsInit, orig, (h, o) => s => h(o, s))(this);
    }
}

public class World
{
}

public class RainWorldGame
{
    public RoomCamera[] cameras;
    public RainWorldGame() => cameras = new[] { new RoomCamera() };
}

public enum SoundID
{
    Zapper_Zap
}

public class Room
{
    public class Tile
    {
        public bool Solid;
    }

    public RainWorldGame game;
    public float gravity = 1f;
    public readonly bool[,] solidTiles;
    public readonly List<UpdatableAndDeletable> objects = new();
    public readonly List<SoundID> playedSounds = new();

    public Room(RainWorldGame game, int width, int height)
    {
        this.game = game;
        solidTiles = new bool[width, height];
    }

    public IntVector2 GetTilePosition(Vector2 pos) => new((int)MathF.Floor(pos.x / 20f), (int)MathF.Floor(pos.y / 20f));
    public Tile GetTile(IntVector2 pos) => new() { Solid = pos.x < 0 || pos.y < 0 || pos.x >= solidTiles.GetLength(0) || pos.y >= solidTiles.GetLength(1) || solidTiles[pos.x, pos.y] };
    public Tile GetTile(Vector2 pos) => GetTile(GetTilePosition(pos));
    public Vector2 MiddleOfTile(IntVector2 pos) => new(pos.x * 20f + 10f, pos.y * 20f + 10f);
    /// <summary>
    /// Only records the sound id; position, volume and pitch are ignored and nothing plays, unlike
    /// the game.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch) => playedSounds.Add(soundId);

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        objects.Add(obj);
        if (obj is IDrawable drawable) game.cameras[0].NewObjectInRoom(drawable);
        if (obj is PhysicalObject { graphicsModule: not null } physicalObject) game.cameras[0].NewObjectInRoom(physicalObject.graphicsModule);
    }

    public void Update()
    {
        foreach (UpdatableAndDeletable obj in objects.ToArray())
        {
            if (obj.slatedForDeletetion) continue;
            obj.Update(false);
            (obj as PhysicalObject)?.graphicsModule?.Update();
        }
        objects.RemoveAll(obj => obj.slatedForDeletetion);
        game.cameras[0].DrawUpdate(1f);
    }
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class RoomPalette
{
    public Color blackColor = new(0f, 0f, 0f);
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;
        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
        }
    }

    public Vector2 pos;
    public RoomPalette currentPalette = new();
    public readonly List<SpriteLeaser> spriteLeasers = new();
    readonly Dictionary<string, FContainer> containers = new();

    public FContainer ReturnFContainer(string layerName)
    {
        if (!containers.TryGetValue(layerName, out FContainer container)) containers[layerName] = container = new FContainer();
        return container;
    }

    public void NewObjectInRoom(IDrawable obj) => spriteLeasers.Add(new SpriteLeaser(obj, this));

    public void DrawUpdate(float timeStacker)
    {
        foreach (SpriteLeaser sLeaser in spriteLeasers.ToArray())
        {
            if (sLeaser.drawableObject is UpdatableAndDeletable { slatedForDeletetion: true })
            {
                foreach (FSprite sprite in sLeaser.sprites) sprite.RemoveFromContainer();
                spriteLeasers.Remove(sLeaser);
            }
            else sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, pos);
        }
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
    public virtual void Update(bool eu)
    {
    }
    public void Destroy() => slatedForDeletetion = true;
}

public class CosmeticSprite : UpdatableAndDeletable, IDrawable
{
    public Vector2 pos, lastPos, vel;

    public override void Update(bool eu)
    {
        lastPos = pos;
        pos += vel;
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
    }

    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
    }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner ??= rCam.ReturnFContainer("Foreground");
        foreach (FSprite sprite in sLeaser.sprites) newContatiner.AddChild(sprite);
    }
}

public class Explosion : UpdatableAndDeletable
{
    public PhysicalObject sourceObject;
    public Vector2 pos;
    public int lifeTime;
    public float rad, force, damage, stun, deafen, killTagHolderDmgFactor, minStun, backgroundNoise;
    public Creature killTagHolder;

    public Explosion(Room room, PhysicalObject sourceObject, Vector2 pos, int lifeTime, float rad, float force, float damage, float stun, float deafen, Creature killTagHolder, float killTagHolderDmgFactor, float minStun, float backgroundNoise)
    {
        (this.room, this.sourceObject, this.pos, this.lifeTime, this.rad, this.force, this.damage) = (room, sourceObject, pos, lifeTime, rad, force, damage);
        (this.stun, this.deafen, this.killTagHolder, this.killTagHolderDmgFactor, this.minStun, this.backgroundNoise) = (stun, deafen, killTagHolder, killTagHolderDmgFactor, minStun, backgroundNoise);
    }
}

public class ZapCoil
{
    public class ZapFlash : UpdatableAndDeletable
    {
        public Vector2 pos;
        public float size;
        public ZapFlash(Vector2 initPos, float size) => (pos, this.size) = (initPos, size);
    }
}

public class UnderwaterShock : UpdatableAndDeletable
{
    public PhysicalObject expemptObject;
    public Vector2 pos;
    public int lifeTime;
    public float rad, damage;
    public Creature killTagHolder;
    public Color color;

    public UnderwaterShock(Room room, PhysicalObject expemptObject, Vector2 pos, int lifeTime, float rad, float damage, Creature killTagHolder, Color color)
    {
        (this.room, this.expemptObject, this.pos, this.lifeTime, this.rad, this.damage, this.killTagHolder, this.color) = (room, expemptObject, pos, lifeTime, rad, damage, killTagHolder, color);
    }
}

public class CreatureSpasmer : UpdatableAndDeletable
{
    public Creature crit;
    public bool allowDead;
    public int spasmTime;
    public CreatureSpasmer(Creature crit, bool allowDead, int time) => (this.crit, this.allowDead, spasmTime) = (crit, allowDead, time);
}

namespace MoreSlugcats
{
    public class LightningMachine
    {
        public class Impact : UpdatableAndDeletable
        {
            public Vector2 pos;
            public float size;
            public Color color;
            public Impact(Vector2 pos, float size, Color color) => (this.pos, this.size, this.color) = (pos, size, color);
        }
    }

    public class LightningBolt : UpdatableAndDeletable
    {
        public Vector2 from, target;
        public int type;
        public float width, intensity, lifeTime, lightningType;
        public LightningBolt(Vector2 from, Vector2 target, int type, float width) => (this.from, this.target, this.type, this.width) = (from, target, type, width);
    }
}

public class AbstractPhysicalObject
{
    public class AbstractObjectType
    {
        public static readonly AbstractObjectType Creature = new("Creature"), Spear = new("Spear"), DangleFruit = new("DangleFruit");
        public readonly string value;
        public AbstractObjectType(string value) => this.value = value;
        public override string ToString() => value;
    }

    public World world;
    public AbstractObjectType type;
    // Stand-in for the world coordinate: where the realized object starts.
    public Vector2 pos;
    public PhysicalObject realizedObject;

    public AbstractPhysicalObject(World world, AbstractObjectType type, Vector2 pos) => (this.world, this.type, this.pos) = (world, type, pos);
}

public class AbstractSpear : AbstractPhysicalObject
{
    public bool electric;
    public int electricCharge;
    public AbstractSpear(World world, Vector2 pos, bool electric) : base(world, AbstractObjectType.Spear, pos) => this.electric = electric;
}

public class AbstractCreature : AbstractPhysicalObject
{
    // Stand-in for the save state: the slugcat that a player realized from this creature plays.
    public string slugcat;
    public AbstractCreature(World world, string slugcat, Vector2 pos) : base(world, AbstractObjectType.Creature, pos) => this.slugcat = slugcat;
}

public class BodyChunk
{
    public Vector2 pos, lastPos, vel;
    public Vector2 Rotation = Vector2.up;
    public bool hitTerrain;
    public BodyChunk(Vector2 pos) => (this.pos, lastPos) = (pos, pos);
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public PlayerGraphics graphicsModule;
    public float gravity = 0.9f;
    public float Submersion;
    public BodyChunk firstChunk => bodyChunks[0];

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject, int chunks)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        abstractPhysicalObject.realizedObject = this;
        bodyChunks = new BodyChunk[chunks];
        for (int i = 0; i < chunks; i++) bodyChunks[i] = new BodyChunk(abstractPhysicalObject.pos);
    }

    // Falls under gravity; a chunk that would enter a solid tile stays where it was and stops.
    public override void Update(bool eu)
    {
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            chunk.vel.y -= gravity * room.gravity;
            chunk.pos += chunk.vel;
            chunk.hitTerrain = room.GetTile(chunk.pos).Solid;
            if (chunk.hitTerrain) (chunk.pos, chunk.vel) = (chunk.lastPos, Vector2.zero);
        }
    }
}

public interface IPlayerEdible
{
    bool Edible { get; }
}

public class DangleFruit : PhysicalObject, IPlayerEdible
{
    public DangleFruit(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject, 1)
    {
    }
    public bool Edible => true;
}

public class CreatureTemplate
{
    public float baseDamageResistance = 1f;
}

public class PlayerState
{
    public double permanentDamageTracking;
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;
        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed) => (this.grabber, this.grabbed, this.graspUsed) = (grabber, grabbed, graspUsed);
    }

    public Grasp[] grasps = new Grasp[2];
    public CreatureTemplate Template = new();
    public BodyChunk mainBodyChunk => bodyChunks[0];

    public Creature(AbstractCreature abstractCreature, int chunks) : base(abstractCreature, chunks)
    {
    }

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        (obj as Weapon)?.ChangeMode(Weapon.Mode.Carried);
    }
}

public class Weapon : PhysicalObject
{
    public enum Mode
    {
        Free,
        Thrown,
        StuckInWall,
        StuckInCreature,
        Carried,
        OnBack
    }

    public Mode mode;
    public Creature thrownBy;
    public float overrideExitThrownSpeed;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject, 1)
    {
    }

    public virtual void ChangeMode(Mode newMode) => mode = newMode;

    public void Thrown(Creature thrownBy, int direction)
    {
        this.thrownBy = thrownBy;
        firstChunk.pos = thrownBy.mainBodyChunk.pos;
        // A throw here starts at the body with a fixed horizontal speed of 40 times the direction,
        // where the game's Thrown takes a start position, a direction vector and a force.
        firstChunk.vel = new Vector2(direction * 40f, 0f);
        ChangeMode(Mode.Thrown);
    }

    // A thrown weapon that meets terrain sticks there; a carried or stuck one does not move by itself.
    public override void Update(bool eu)
    {
        if (mode == Mode.Carried || mode == Mode.OnBack || mode == Mode.StuckInWall) return;
        base.Update(eu);
        if (mode == Mode.Thrown && firstChunk.hitTerrain) ChangeMode(Mode.StuckInWall);
    }
}

public class Spear : Weapon
{
    public float spearDamageBonus = 1f;
    public bool bugSpear;
    public Color color = new(1f, 1f, 1f);

    public Spear(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject)
    {
    }

    public override void Update(bool eu)
    {
        On.Spear.orig_Update orig = (_, e) => base.Update(e);
        HookChain.Run(On.Spear.Update, orig, (h, o) => (s, e) => h(o, s, e))(this, eu);
    }

    public override void ChangeMode(Mode newMode)
    {
        On.Spear.orig_ChangeMode orig = (_, m) => base.ChangeMode(m);
        HookChain.Run(On.Spear.ChangeMode, orig, (h, o) => (s, m) => h(o, s, m))(this, newMode);
    }

    public bool HitSomething(SharedPhysics.CollisionResult result, bool eu)
    {
        // Counts any result with an object as a hit and does nothing to that object, unlike the
        // game's spear, which damages a creature it hits and can stick in it.
        On.Spear.orig_HitSomething orig = (_, r, _) => r.obj != null;
        return HookChain.Run(On.Spear.HitSomething, orig, (h, o) => (s, r, e) => h(o, s, r, e))(this, result, eu);
    }
}

public class Player : Creature
{
    public enum AnimationIndex
    {
        None,
        Flip,
        RocketJump,
        CrawlTurn,
        StandOnBeam,
        BeamTip
    }

    public record struct InputPackage(int x, int y, bool jmp, bool thrw, bool pckp);

    // Stand-in for the controller: what it reads on the next Update.
    public InputPackage controller;
    public InputPackage[] input = new InputPackage[10];
    public AnimationIndex animation;
    public string SlugCatClass;
    public PlayerState playerState = new();
    public AbstractPhysicalObject objectInStomach;
    public int ThrowDirection = 1, canJump, wantToJump, slideCounter, slideDirection, initSlideCounter;
    public float jumpBoost;
    public bool standing;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, 2)
    {
        On.Player.orig_ctor orig = (_, creature, _) => (SlugCatClass, graphicsModule) = (creature.slugcat, new PlayerGraphics(this));
        HookChain.Run(On.Player.ctor, orig, (h, o) => (s, a, w) => h(o, s, a, w))(this, abstractCreature, world);
    }

    public Color ShortCutColor() => new(1f, 1f, 1f);

    public int FreeHand()
    {
        for (int i = 0; i < grasps.Length; i++)
            if (grasps[i] == null) return i;
        return -1;
    }

    public override void Update(bool eu)
    {
        On.Player.orig_Update orig = (_, e) => UpdateBody(e);
        HookChain.Run(On.Player.Update, orig, (h, o) => (s, e) => h(o, s, e))(this, eu);
    }

    // Shifts the input history, jumps on a fresh press while on the ground, throws or crafts, falls, and carries what is held.
    void UpdateBody(bool eu)
    {
        Array.Copy(input, 0, input, 1, input.Length - 1);
        input[0] = controller;
        wantToJump = input[0].jmp && !input[1].jmp ? 5 : Math.Max(0, wantToJump - 1);
        UpdateAnimation();
        if (wantToJump > 0 && canJump > 0)
        {
            wantToJump = 0;
            Jump();
        }
        GrabUpdate(eu);
        base.Update(eu);
        canJump = bodyChunks[1].hitTerrain ? 5 : Math.Max(0, canJump - 1);
        foreach (Grasp grasp in grasps)
            if (grasp != null) grasp.grabbed.firstChunk.pos = mainBodyChunk.pos;
    }

    // A flip ends on the ground.
    public void UpdateAnimation()
    {
        On.Player.orig_UpdateAnimation orig = _ => animation = canJump > 0 && animation == AnimationIndex.Flip ? AnimationIndex.None : animation;
        HookChain.Run(On.Player.UpdateAnimation, orig, (h, o) => s => h(o, s))(this);
    }

    public void Jump()
    {
        On.Player.orig_Jump orig = _ =>
        {
            canJump = 0;
            // Each jump sets every chunk's upward speed to 8, where in the game the jump depends
            // on animation, posture and slugcat.
            foreach (BodyChunk chunk in bodyChunks) chunk.vel.y = 8f;
        };
        HookChain.Run(On.Player.Jump, orig, (h, o) => s => h(o, s))(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GrabUpdate(bool eu)
    {
        if (ModManager.MSC && FreeHand() == -1 && GraspsCanBeCrafted())
        {
            if (input[0].pckp) SpitUpCraftedObject();
        }
        if (!input[0].thrw || input[1].thrw) return;
        for (int i = 0; i < grasps.Length; i++)
        {
            if (grasps[i]?.grabbed is not Weapon weapon) continue;
            if (input[0].x != 0) ThrowDirection = input[0].x;
            grasps[i] = null;
            weapon.Thrown(this, ThrowDirection);
            if (weapon is Spear spear) ThrownSpear(spear);
            return;
        }
    }

    public void ThrownSpear(Spear spear)
    {
        // The base method does nothing here; in the game it sets the thrown spear's damage and
        // speed for the slugcat that throws it.
        On.Player.orig_ThrownSpear orig = (_, _) => { };
        HookChain.Run(On.Player.ThrownSpear, orig, (h, o) => (s, sp) => h(o, s, sp))(this, spear);
    }

    public void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
    {
        // Does nothing unless hooked, while the game's version reacts to the contact with the
        // other object.
        On.Player.orig_Collide orig = (_, _, _, _) => { };
        HookChain.Run(On.Player.Collide, orig, (h, o) => (s, ob, m, oc) => h(o, s, ob, m, oc))(this, otherObject, myChunk, otherChunk);
    }

    public bool GraspsCanBeCrafted()
    {
        On.Player.orig_GraspsCanBeCrafted orig = _ => CraftingResults() != null;
        return HookChain.Run(On.Player.GraspsCanBeCrafted, orig, (h, o) => s => h(o, s))(this);
    }

    // The stand-in knows no recipes.
    public AbstractPhysicalObject.AbstractObjectType CraftingResults()
    {
        On.Player.orig_CraftingResults orig = _ => null;
        return HookChain.Run(On.Player.CraftingResults, orig, (h, o) => s => h(o, s))(this);
    }

    public void SpitUpCraftedObject()
    {
        // Does nothing here, while the game's version produces the crafted object from the held
        // items.
        On.Player.orig_SpitUpCraftedObject orig = _ => { };
        HookChain.Run(On.Player.SpitUpCraftedObject, orig, (h, o) => s => h(o, s))(this);
    }

    public bool CanIPickThisUp(PhysicalObject obj)
    {
        // Refuses only weapons in flight; the game's rule also weighs the object's kind and what
        // the player is already holding.
        On.Player.orig_CanIPickThisUp orig = (_, ob) => ob is not Weapon { mode: Weapon.Mode.Thrown };
        return HookChain.Run(On.Player.CanIPickThisUp, orig, (h, o) => (s, ob) => h(o, s, ob))(this, obj);
    }
}

public class PlayerGraphics : IDrawable
{
    public Player player;

    public PlayerGraphics(Player ow) => player = ow;

    // Twelve sprites; sprite 3 is the head.
    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        On.PlayerGraphics.orig_InitiateSprites orig = (_, l, c) =>
        {
            l.sprites = new FSprite[12];
            for (int i = 0; i < l.sprites.Length; i++) l.sprites[i] = new FSprite(i == 3 ? "HeadA0" : "pixel");
            AddToContainer(l, c, null);
        };
        HookChain.Run(On.PlayerGraphics.InitiateSprites, orig, (h, o) => (s, l, c) => h(o, s, l, c))(this, sLeaser, rCam);
    }

    public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        On.PlayerGraphics.orig_AddToContainer orig = (_, l, c, n) =>
        {
            n ??= c.ReturnFContainer("Midground");
            foreach (FSprite sprite in l.sprites) n.AddChild(sprite);
        };
        HookChain.Run(On.PlayerGraphics.AddToContainer, orig, (h, o) => (s, l, c, n) => h(o, s, l, c, n))(this, sLeaser, rCam, newContatiner);
    }

    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        On.PlayerGraphics.orig_DrawSprites orig = (_, l, _, _, cp) =>
        {
            l.sprites[3].SetElementByName("HeadA0");
            l.sprites[3].SetPosition(player.mainBodyChunk.pos - cp);
        };
        HookChain.Run(On.PlayerGraphics.DrawSprites, orig, (h, o) => (s, l, c, t, cp) => h(o, s, l, c, t, cp))(this, sLeaser, rCam, timeStacker, camPos);
    }

    public void Update()
    {
        // The base does nothing, where the game's graphics module moves the body parts each tick.
        On.PlayerGraphics.orig_Update orig = _ => { };
        HookChain.Run(On.PlayerGraphics.Update, orig, (h, o) => s => h(o, s))(this);
    }
}

public static class SharedPhysics
{
    public struct CollisionResult
    {
        public PhysicalObject obj;
    }

    // Samples the line every 2 units and answers the first solid tile on it.
    public static IntVector2? RayTraceTilesForTerrainReturnFirstSolid(Room room, Vector2 from, Vector2 to)
    {
        int steps = (int)(Vector2.Distance(from, to) / 2f) + 1;
        for (int i = 0; i <= steps; i++)
        {
            IntVector2 tile = room.GetTilePosition(Vector2.Lerp(from, to, i / (float)steps));
            if (room.GetTile(tile).Solid) return tile;
        }
        return null;
    }
}

namespace RWCustom
{
    public record struct IntVector2(int x, int y);

    public static class Custom
    {
        public static float LerpMap(float val, float fromA, float fromB, float toA, float toB) => Mathf.Lerp(toA, toB, (val - fromA) / (fromB - fromA));
        public static Vector2 DirVec(Vector2 a, Vector2 b) => (b - a).normalized;
        public static Vector2 PerpendicularVector(Vector2 v) => Vector2.Perpendicular(v.normalized);
        // Angles are in degrees, clockwise from straight up.
        public static float AimFromOneVectorToAnother(Vector2 p1, Vector2 p2) => MathF.Atan2(p2.x - p1.x, p2.y - p1.y) * 180f / MathF.PI;
        public static Vector2 DegToVec(float ang) => new(MathF.Sin(ang * MathF.PI / 180f), MathF.Cos(ang * MathF.PI / 180f));
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);

        public static Vector2 rotateVectorDeg(Vector2 vec, float degAng)
        {
            float rad = -degAng * MathF.PI / 180f;
            return new(vec.x * MathF.Cos(rad) - vec.y * MathF.Sin(rad), vec.x * MathF.Sin(rad) + vec.y * MathF.Cos(rad));
        }

        public static Color HSL2RGB(float h, float s, float l)
        {
            float c = (1f - Math.Abs(2f * l - 1f)) * s, h6 = (h % 1f + 1f) % 1f * 6f, x = c * (1f - Math.Abs(h6 % 2f - 1f)), m = l - c / 2f;
            (float r, float g, float b) = h6 < 1f ? (c, x, 0f) : h6 < 2f ? (x, c, 0f) : h6 < 3f ? (0f, c, x) : h6 < 4f ? (0f, x, c) : h6 < 5f ? (x, 0f, c) : (c, 0f, x);
            return new Color(r + m, g + m, b + m);
        }
    }
}
