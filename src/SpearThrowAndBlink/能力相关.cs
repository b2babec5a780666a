/*
 * Adds a spear-suspending craft for players whose SlugBase 瞬移 feature is on, plus the per-spear
 * state and effects it drives. When such a player crafts with a held spear,
 * Player_SpitUpCraftedObject either recharges an empty electric spear or stores a mark colour and
 * a countdown of 8000 in that spear's SlowSpearData. Spear_ChangeMode and Spear_Update read that
 * countdown to slow the spear, lower its gravity and spawn explosions and lightning each frame
 * until it reaches zero. The crafting hooks make that path reachable, and the IL patch overrides a
 * value in Player.GrabUpdate.
 */
using static MoreSlugcats.LightningMachine;
using MonoMod.Cil;
using RWCustom;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SpearThrowAndBlink
{
    #region 声明状态机和计数

    class 计时CD
    {
    }

    #endregion




    namespace 能力相关
    {

        #region 状态机

        public static class SpearThrowAndBlinkSlug
        {
            public static ConditionalWeakTable<Player, ExPlyaer> modules = new();
        }

        public class ExPlyaer
        {

            private Player player;
            public ExPlyaer()
            {

            }

        }


        #endregion




        namespace SlowSpear
        {
            public class SlowSpear
            {
                /// <summary>
                /// Called from Plugin's OnModsInit hook after the original runs, not from OnEnable,
                /// so every hook here is attached at mod init.
                /// </summary>
                public static void Hook()
                {
                    On.Spear.Update += Spear_Update;
                    On.Spear.ChangeMode += Spear_ChangeMode;

                    IL.Player.GrabUpdate += Player_GrabUpdate;
                    On.Player.GraspsCanBeCrafted += Player_GraspsCanBeCrafted;
                    On.Player.CraftingResults += Player_CraftingResults;
                    On.Player.SpitUpCraftedObject += Player_SpitUpCraftedObject;
                    On.Player.CanIPickThisUp += Player_CanIPickThisUp;
                }

                /// <summary>
                /// Finds the first sequence that loads ModManager.MSC, branches on it, loads the
                /// player and makes a call, then places the cursor right after that call. Its int
                /// result is still on the stack at that point. If the pattern is not found, the
                /// method is left unpatched.
                /// </summary>
                private static void Player_GrabUpdate(MonoMod.Cil.ILContext il)
                {
                    var c = new MonoMod.Cil.ILCursor(il);
                    if (c.TryGotoNext(MonoMod.Cil.MoveType.After,
                            x => x.MatchLdsfld<ModManager>("MSC"),
                            x => x.Match(Mono.Cecil.Cil.OpCodes.Brfalse_S),
                            x => x.MatchLdarg(0),
                            x => x.Match(Mono.Cecil.Cil.OpCodes.Call)))
                    {
                        c.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_0);
                        // Consumes the int left by the matched call together with the player
                        // pushed just before. It leaves -1 in its place for players whose 瞬移
                        // feature is true, and otherwise leaves the value unchanged.
                        c.EmitDelegate((int freeHands, Player player) =>
                        {
                            if (扔矛瞬移.Plugin.瞬移.TryGet(player, out bool i) && i)
                            {
                                return -1;
                            }
                            return freeHands;
                        });

                    }
                }


                /// <summary>
                /// For players with 瞬移 on, any Weapon can be picked up and the original checks are
                /// skipped. Every other object, and every other player, goes through the original
                /// method.
                /// </summary>
                static bool Player_CanIPickThisUp(On.Player.orig_CanIPickThisUp orig, Player self, PhysicalObject obj)
                {

                    if (扔矛瞬移.Plugin.瞬移.TryGet(self, out bool i) && i)
                    {
                        if (obj is Weapon)
                        {
                            return true;
                        }
                    }

                    return orig.Invoke(self, obj);
                }



                /// <summary>
                /// The original always runs first. The result is then forced to true when the
                /// hooked CraftingResults returns a type and 瞬移 is on, so holding a spear counts as
                /// a craftable grasp.
                /// </summary>
                static bool Player_GraspsCanBeCrafted(On.Player.orig_GraspsCanBeCrafted orig, Player self)
                {
                    bool result = orig.Invoke(self);

                    if (self.CraftingResults() != null && 扔矛瞬移.Plugin.瞬移.TryGet(self, out bool r) && r)
                    {
                        return true;
                    }
                    return result;
                }

                /// <summary>
                /// Only the first grasped spear is handled, in grasp order, and the original
                /// spit-up is skipped once one is found. When the player holds no spear, or 瞬移 is
                /// off, the original runs.
                /// </summary>
                static void Player_SpitUpCraftedObject(On.Player.orig_SpitUpCraftedObject orig, Player self)
                {

                    if (扔矛瞬移.Plugin.瞬移.TryGet(self, out bool i) && i)
                    {
                        for (int graspIndex = 0; graspIndex < self.grasps.Length; graspIndex++)
                        {

                            if (self.grasps[graspIndex] != null)
                            {
                                AbstractPhysicalObject abstractPhysicalObject = self.grasps[graspIndex].grabbed.abstractPhysicalObject;
                                if (abstractPhysicalObject.type == AbstractPhysicalObject.AbstractObjectType.Spear)
                                {
                                    // An electric spear with zero charge gets one charge back,
                                    // along with a zap flash and sound. It also gets an underwater
                                    // shock when the player is more than half submerged, and a
                                    // spasm on the player instead of the suspension effect.
                                    if ((abstractPhysicalObject as AbstractSpear).electric && (abstractPhysicalObject as AbstractSpear).electricCharge == 0)
                                    {

                                        (abstractPhysicalObject as AbstractSpear).electricCharge = 1;

                                        self.room.AddObject(new ZapCoil.ZapFlash(self.firstChunk.pos, 10f));
                                        self.room.PlaySound(SoundID.Zapper_Zap, self.firstChunk.pos, 1f, 1.5f + UnityEngine.Random.value * 1.5f);
                                        if (self.Submersion > 0.5f)
                                        {
                                            self.room.AddObject(new UnderwaterShock(self.room, null, self.firstChunk.pos, 10, 800f, 2f, self, new Color(0.8f, 0.8f, 1f)));
                                        }
                                        self.room.AddObject(new CreatureSpasmer(self, false, 200));

                                    }
                                    else
                                    {
                                        // Any other spear is marked. Setting suspendeCount to 8000
                                        // makes Spear_Update run its effect branch for 8000
                                        // updates, and the colour set here tints the lightning it
                                        // spawns.
                                        self.room.AddObject(new Impact(self.firstChunk.pos, 50f, 扔矛瞬移.WarpSpearUser.GetMarkColor(self)));


                                        (abstractPhysicalObject.realizedObject as Spear).SuspendedSpearData().suspendeCount = 8000;
                                        (abstractPhysicalObject.realizedObject as Spear).SuspendedSpearData().color = 扔矛瞬移.WarpSpearUser.GetMarkColor(self);
                                    }

                                    return;



                                }
                            }
                        }

                    }
                    orig.Invoke(self);
                }


                /// <summary>
                /// The original result is kept when 瞬移 is off, or when any grasp holds an edible
                /// IPlayerEdible. That lets eating and other normal crafts win over the spear
                /// craft.
                /// </summary>
                static AbstractPhysicalObject.AbstractObjectType Player_CraftingResults(On.Player.orig_CraftingResults orig, Player self)
                {
                    AbstractPhysicalObject.AbstractObjectType result = orig.Invoke(self);

                    if (扔矛瞬移.Plugin.瞬移.TryGet(self, out bool r) && r)
                    {
                        Creature.Grasp[] graspArray = self.grasps;
                        for (int grasp = 0; grasp < graspArray.Length; ++grasp)
                        {
                            if (graspArray[grasp] is Creature.Grasp && graspArray[grasp].grabbed is IPlayerEdible && (graspArray[grasp].grabbed as IPlayerEdible).Edible)
                            {
                                return result;
                            }
                        }
                        // The is Creature.Grasp test doubles as a null check. Grasps 0 and 1 are
                        // indexed directly, so two grasp slots are expected. A spear in the second
                        // hand only counts while the stomach is empty.
                        if (graspArray[0] is Creature.Grasp && graspArray[0].grabbed is Spear)
                        {
                            return AbstractPhysicalObject.AbstractObjectType.Spear;
                        }
                        if (graspArray[1] is Creature.Grasp && graspArray[1].grabbed is Spear && self.objectInStomach == null)
                        {
                            return AbstractPhysicalObject.AbstractObjectType.Spear;
                        }
                    }
                    return result;
                }



                /// <summary>
                /// Runs after every mode change of a suspended spear, including being thrown. It
                /// cuts velocity to 30%, for example 40 to 12, lowers gravity to 0.4501 and sets
                /// overrideExitThrownSpeed to 1.
                /// </summary>
                static void Spear_ChangeMode(On.Spear.orig_ChangeMode orig, Spear self, Weapon.Mode newMode)
                {
                    orig.Invoke(self, newMode);

                    if (self.SuspendedSpearData().suspendeCount > 0)
                    {
                        self.firstChunk.vel *= 0.3f;
                        self.gravity = 0.4501f;
                        self.overrideExitThrownSpeed = 1.0f;

                    }
                }

                /// <summary>
                /// While suspendeCount is positive, each update adds effects and then counts down
                /// by one. It does nothing once the count is 0, which is the default for a spear
                /// that has never been marked.
                /// </summary>
                static void Spear_Update(On.Spear.orig_Update orig, Spear self, bool eu)
                {
                    orig.Invoke(self, eu);

                    if (self.SuspendedSpearData().suspendeCount > 0)// 维持计数
                    {
                        // An Explosion with the spear as source and thrownBy passed along is added
                        // every frame, except while the spear is on the back or carried.
                        if (self.mode == Weapon.Mode.OnBack || self.mode == Weapon.Mode.Carried)
                        {
                        }
                        else
                        {
                            self.room.AddObject(new Explosion(self.room, self, self.firstChunk.pos, 1, 300, -0.1f, 0, 0, 0, self.thrownBy, 0, 0, 0));

                        }


                        // About one frame in five, it casts a ray 200 units in a random direction
                        // and draws lightning to the first solid tile it hits. No arc is drawn if
                        // the ray hits nothing.
                        if (UnityEngine.Random.value > 0.8)
                        {
                            Color color = self.SuspendedSpearData().color;
                            float distance = 200;

                            Vector2 collStartPos = self.firstChunk.pos;
                            Vector2 targetPos = self.firstChunk.pos + Custom.RNV() * distance;
                            Vector2 direction = Custom.DegToVec(Custom.AimFromOneVectorToAnother(self.firstChunk.pos, targetPos));
                            IntVector2? collisionPoint = SharedPhysics.RayTraceTilesForTerrainReturnFirstSolid(self.room, collStartPos, targetPos);


                            if (collisionPoint.HasValue)
                            {

                                // The end point is the hit tile's centre pulled back 7 units
                                // toward the spear, so the arc and impact sit just in front of the
                                // wall.
                                targetPos = self.room.MiddleOfTile(collisionPoint.Value) - direction * 7f;

                                特效.再版闪电 lightning;
                                self.room.AddObject(lightning = new 特效.再版闪电(targetPos, collStartPos, 0, Mathf.Lerp(0.5f, 0.1f, UnityEngine.Random.value)));
                                lightning.intensity = 1f;
                                lightning.lifeTime = 20f;

                                // Only the hue of the stored colour is used, as the lightning
                                // type. Saturation and value are dropped.
                                Color.RGBToHSV(color, out float h, out _, out _);
                                lightning.lightningType = h;


                                self.room.AddObject(new Impact(targetPos, 0.04f, color));

                                if (UnityEngine.Random.value > 0.9)
                                    self.room.PlaySound(SoundID.Zapper_Zap, targetPos, 0.5f, 1.4f - UnityEngine.Random.value * 0.4f);
                            }
                        }



                        // On the final counted frame, the throw-exit override and gravity are set
                        // to 0 and 0.9, undoing what Spear_ChangeMode applied.
                        if (self.SuspendedSpearData().suspendeCount == 1)
                        {
                            self.overrideExitThrownSpeed = 0f;
                            self.gravity = 0.9f;
                        }


                        self.SuspendedSpearData().suspendeCount--;
                    }

                }

            }


            public static class SuspendedSpear
            {
                /// <summary>
                /// Creates the data lazily, so the first call on any spear returns a fresh entry
                /// with count 0 and colour blue. The weak table lets the entry go away with its
                /// spear.
                /// </summary>
                public static SlowSpearData SuspendedSpearData(this Spear spear) =>
                modules.GetValue(spear, _ => new SlowSpearData(spear));

                public static ConditionalWeakTable<Spear, SlowSpearData> modules = new();
            }

            public class SlowSpearData
            {
                public Spear spear;
                public Color color = Color.blue;

                /// <summary>
                /// Frames of suspension left. The effect branch runs while it is above 0 and stops
                /// at 0.
                /// </summary>
                public int suspendeCount = 0;

                public SlowSpearData(Spear spear)
                {
                    this.spear = spear;
                }



            }

        }
    }
}
