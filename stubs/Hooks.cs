// Stand-in for MonoMod's hook generator: the On.* hooks, which the stand-in methods run as plain chains (the last added
// outermost, the method's own body innermost), and IL.Player.GrabUpdate, applied through a Lib.Harmony transpiler.
using System;
using System.Collections.Generic;
using HarmonyLib;
using MonoMod.Cil;
using UnityEngine;

static class HookChain
{
    public static T Run<T, H>(H hooks, T orig, Func<H, T, T> wrap) where H : Delegate
    {
        if (hooks != null)
            foreach (H hook in hooks.GetInvocationList()) orig = wrap(hook, orig);
        return orig;
    }
}

namespace On
{
    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        /// <summary>
        /// The hooks in these classes are public static delegate fields, whereas MonoMod's
        /// generated On hooks are events. Here += and -= still add and remove handlers, but a plain
        /// = also compiles and drops every handler already added.
        /// </summary>
        public static hook_ctor ctor;
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static hook_Update Update;
        public delegate void orig_UpdateAnimation(global::Player self);
        public delegate void hook_UpdateAnimation(orig_UpdateAnimation orig, global::Player self);
        public static hook_UpdateAnimation UpdateAnimation;
        public delegate void orig_Jump(global::Player self);
        public delegate void hook_Jump(orig_Jump orig, global::Player self);
        public static hook_Jump Jump;
        public delegate void orig_ThrownSpear(global::Player self, global::Spear spear);
        public delegate void hook_ThrownSpear(orig_ThrownSpear orig, global::Player self, global::Spear spear);
        public static hook_ThrownSpear ThrownSpear;
        public delegate void orig_Collide(global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public static hook_Collide Collide;
        public delegate bool orig_GraspsCanBeCrafted(global::Player self);
        public delegate bool hook_GraspsCanBeCrafted(orig_GraspsCanBeCrafted orig, global::Player self);
        public static hook_GraspsCanBeCrafted GraspsCanBeCrafted;
        public delegate AbstractPhysicalObject.AbstractObjectType orig_CraftingResults(global::Player self);
        public delegate AbstractPhysicalObject.AbstractObjectType hook_CraftingResults(orig_CraftingResults orig, global::Player self);
        public static hook_CraftingResults CraftingResults;
        public delegate void orig_SpitUpCraftedObject(global::Player self);
        public delegate void hook_SpitUpCraftedObject(orig_SpitUpCraftedObject orig, global::Player self);
        public static hook_SpitUpCraftedObject SpitUpCraftedObject;
        public delegate bool orig_CanIPickThisUp(global::Player self, PhysicalObject obj);
        public delegate bool hook_CanIPickThisUp(orig_CanIPickThisUp orig, global::Player self, PhysicalObject obj);
        public static hook_CanIPickThisUp CanIPickThisUp;
    }

    public static class PlayerGraphics
    {
        public delegate void orig_InitiateSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public static hook_InitiateSprites InitiateSprites;
        public delegate void orig_AddToContainer(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public delegate void hook_AddToContainer(orig_AddToContainer orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public static hook_AddToContainer AddToContainer;
        public delegate void orig_DrawSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static hook_DrawSprites DrawSprites;
        public delegate void orig_Update(global::PlayerGraphics self);
        public delegate void hook_Update(orig_Update orig, global::PlayerGraphics self);
        public static hook_Update Update;
    }

    public static class Weapon
    {
        public delegate void orig_ChangeMode(global::Weapon self, global::Weapon.Mode newMode);
    }

    public static class Spear
    {
        public delegate void orig_Update(global::Spear self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Spear self, bool eu);
        public static hook_Update Update;
        public delegate void orig_ChangeMode(global::Spear self, global::Weapon.Mode newMode);
        public delegate void hook_ChangeMode(orig_ChangeMode orig, global::Spear self, global::Weapon.Mode newMode);
        public static hook_ChangeMode ChangeMode;
        public delegate bool orig_HitSomething(global::Spear self, SharedPhysics.CollisionResult result, bool eu);
        public delegate bool hook_HitSomething(orig_HitSomething orig, global::Spear self, SharedPhysics.CollisionResult result, bool eu);
        public static hook_HitSomething HitSomething;
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static hook_OnModsInit OnModsInit;
    }
}

namespace IL
{
    public static class Player
    {
        static readonly Harmony harmony = new("stubs.il");
        static ILContext.Manipulator grabUpdate;

        public static event ILContext.Manipulator GrabUpdate
        {
            add { grabUpdate += value; Repatch(); }
            remove { grabUpdate -= value; Repatch(); }
        }

        static void Repatch()
        {
            harmony.UnpatchAll(harmony.Id);
            if (grabUpdate != null)
                harmony.Patch(typeof(global::Player).GetMethod(nameof(global::Player.GrabUpdate)), transpiler: new HarmonyMethod(typeof(Player), nameof(Transpiler)));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) => ILContext.Transpile(instructions, grabUpdate);
    }
}
