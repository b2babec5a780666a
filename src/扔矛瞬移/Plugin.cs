/*
 * Entry point of the BepInEx plugin, plus per-player warp state and several cosmetic sprites.
 * OnEnable registers the game hooks, and the RainWorld.OnModsInit hook then attaches the
 * slow-spear hooks and registers the Remix options menu. Per-player data lives in a weak table
 * keyed by Player and is created on first BlinkData call, which also registers the player's 胸毛资料
 * in 胸毛.瞬移角色库. The remaining classes recolour the head sprite for 瞬移 characters and draw two- or
 * four-mesh mark shapes anchored at a start and end point.
 */
using BepInEx;
using UnityEngine;
using RWCustom;
using System;
using System.Runtime.CompilerServices;
using SlugBase.Features;
using static SlugBase.Features.FeatureTypes;
using 发光胸毛猫.code;
using 发光胸毛猫.胸毛;


namespace 扔矛瞬移
{
    [BepInPlugin(MOD_ID, "扔矛死", "0.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        public const string MOD_ID = "td";
        /// <summary>
        /// SlugBase feature read with TryGet throughout. TryGet is false for characters that do not
        /// define it, so every check here also requires the value to be true.
        /// </summary>
        public static readonly PlayerFeature<bool> 瞬移 = PlayerBool("瞬移矛猫/扔矛瞬移");
        /// <summary>
        /// Filled only by BlinkData's GetValue. Other code uses TryGetValue, so it sees only
        /// players that already have an entry.
        /// </summary>
        public static ConditionalWeakTable<Player, WarpSpearUser> 飞雷神 = new();
        public void OnEnable()
        {
            // Registration order is the call order here. The slow-spear hooks are not attached at
            // this point but in RainWorld_OnModsInit.
            瞬移技能相关.Teleportinghook();
            移动相关.移动相关.Hook();
            发光胸毛猫.code.另外计算的生命.Hook();
            猫形象.Hook();
            发光胸毛猫.胸毛.胸毛.Hook();

            On.RainWorld.OnModsInit += RainWorld_OnModsInit;
        }

        public static RemixMenu 菜单 = new RemixMenu();
        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            // The original init runs before the spear hooks are attached and the menu is
            // registered.
            orig.Invoke(self);

            SpearThrowAndBlink.能力相关.SlowSpear.SlowSpear.Hook();


            // Any exception from menu registration is swallowed, so the spear hooks attached above
            // stay in place whether or not the menu registers.
            try
            {
                MachineConnector.SetRegisteredOI("瞬移矛猫", 菜单);
            }
            catch (Exception)
            {
            }
        }
    }

    public static class ExPlayer
    {
        /// <summary>
        /// The first call per player builds a WarpSpearUser, and later calls return the same object
        /// for as long as the player is alive.
        /// </summary>
        public static WarpSpearUser BlinkData(this Player player) =>
        Plugin.飞雷神.GetValue(player, _ => new WarpSpearUser(player));

    }



    public partial class WarpSpearUser
    {
        public Player player;
        public Spear spear;
        public 胸毛资料 玩家胸毛信息;
        public WarpSpearUser(Player player)
        {
            this.player = player;
            玩家胸毛信息 = new 胸毛资料(player);
            // Because BlinkData creates each WarpSpearUser once per player, this path adds each
            // player to 瞬移角色库 once.
            胸毛.瞬移角色库.Add(player, 玩家胸毛信息);
        }
        /// <summary>
        /// Static initializers run once in order. At load this gives 疲惫恢复所需帧 = 5 + 20 = 25 and
        /// 瞬移次数上限 = (25 - 5) * 3 = 60. Changing CD间隔 later does not recompute the other two.
        /// </summary>
        public static int CD间隔 = 5;
        public static int 疲惫恢复所需帧 = CD间隔 + 20;
        public static int 瞬移次数上限 = (疲惫恢复所需帧 - CD间隔) * 3;
        /// <summary>
        /// Counts both timers down by one per call and stops them at 0, never below.
        /// </summary>
        public void Update()
        {
            if (WarpCD > 0)
                WarpCD--;
            if (WarpBurden > 0)
                WarpBurden--;
        }
        /// <summary>
        /// A warp is possible only while WarpCD is 0 and, when the menu's 负担系统 is on, WarpBurden is
        /// below 瞬移次数上限 (60 by default). The chest colour hook in 移动相关 checks exactly this.
        /// </summary>
        public int WarpCD = 0;
        public int WarpBurden = 0;
        /// <summary>
        /// Uses the SlugBase Mark colour when it yields one, and otherwise the player's shortcut
        /// colour.
        /// </summary>
        public static Color GetMarkColor(Player player)
        {
            return 移动相关.移动相关.MarkColor.GetColor(player.graphicsModule as PlayerGraphics) ?? player.ShortCutColor();
        }
    }
    /// <summary>
    /// 猫外貌
    /// </summary>
    public class 猫形象
    {
        public static void Hook()
        {
            On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
        }
        /// <summary>
        /// Runs after the original draw every frame and renames element 3. For example "HeadA0"
        /// becomes "HeadB0", and HeadB names pass through unchanged, so 瞬移 characters always show a
        /// HeadB head.
        /// </summary>
        private static void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);

            if (!Plugin.瞬移.TryGet(self.player, out bool i) || !i) return;

            string name = sLeaser.sprites[3].element.name;
            name = name.Replace("HeadA", "HeadB");
            name = name.Replace("HeadC", "HeadB");
            sLeaser.sprites[3].element = Futile.atlasManager.GetElementWithName(name);
        }
    }
    /// <summary>
    /// 组件
    /// </summary>
    public class 矛标记特效3 : CosmeticSprite
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public int life;
        public float 标记Size;
        float r = 0;
        public int sizeUp = 0;
        public 矛标记特效3(Vector2 start, Vector2 end, float size, int life)
        {
            startPos = start;
            endPos = end;
            标记Size = size;

            this.life = life;
        }
        /// <summary>
        /// Four meshes, each with eight vertices forming two quads. UVs map the whole pixel element
        /// and are set once here, since DrawSprites only moves vertices.
        /// </summary>
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            sLeaser.sprites = new FSprite[4];

            TriangleMesh.Triangle[] tris = new TriangleMesh.Triangle[]{
                new TriangleMesh.Triangle(0,1,2),
                new TriangleMesh.Triangle(1,2,3),
                new TriangleMesh.Triangle(4,5,6),
                new TriangleMesh.Triangle(5,6,7),
            };

            for (int i = 0; i < 4; i++)
            {
                sLeaser.sprites[i] = new TriangleMesh("pixel", tris, true, true) { color = new Color(255, 255, 0) };

                TriangleMesh mesh = (sLeaser.sprites[i] as TriangleMesh);
                mesh.SetElementByName("pixel");

                FAtlasElement element = mesh.element;

                mesh.UVvertices[0] = element.uvBottomLeft;
                mesh.UVvertices[1] = element.uvTopLeft;
                mesh.UVvertices[2] = element.uvBottomRight;
                mesh.UVvertices[3] = element.uvTopRight;

                mesh.UVvertices[4] = element.uvBottomLeft;
                mesh.UVvertices[5] = element.uvTopLeft;
                mesh.UVvertices[6] = element.uvBottomRight;
                mesh.UVvertices[7] = element.uvTopRight;
            }


            AddToContainer(sLeaser, rCam, null);
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);

            // standVec is scaled to length 2 and the perpendicular to 0.2. The ×150 offsets
            // therefore reach 30 units sideways, and the tips sit 40 and 44 units ahead of or
            // behind the anchor.
            Vector2 standVec = Custom.DirVec(startPos, endPos).normalized;
            Vector2 perpendicularVec = Custom.PerpendicularVector(standVec).normalized;

            standVec *= 2;
            perpendicularVec *= 0.2f;

            for (int i = 0; i < 4; i++)
            {
                TriangleMesh mesh = (sLeaser.sprites[i] as TriangleMesh);

                // Only sprite 1 is anchored at endPos. Sprites 0, 2 and 3 all sit at startPos and
                // draw identical shapes.
                Vector2 pos = startPos - camPos;
                if (i == 1) pos = endPos - camPos;



                mesh.SetElementByName("pixel");
                mesh.MoveVertice(0, pos + perpendicularVec * 150);
                mesh.MoveVertice(1, pos + standVec * 20f);
                mesh.MoveVertice(2, pos + standVec * 22f);
                mesh.MoveVertice(3, pos - perpendicularVec * 150);


                mesh.MoveVertice(4, pos + perpendicularVec * 150);
                mesh.MoveVertice(5, pos - standVec * 20);
                mesh.MoveVertice(6, pos - standVec * 22);
                mesh.MoveVertice(7, pos - perpendicularVec * 150);
            }


        }

        /// <summary>
        /// life counts down once per update and the sprite is removed as soon as it drops below 39.
        /// For example, starting at 50 it lasts 12 updates.
        /// </summary>
        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            if (life < 39)
            {
                this.Destroy();
            }

        }
    }
    /// <summary>
    /// 组件
    /// </summary>
    public class 矛标记特效2 : CosmeticSprite
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public int life;
        public float 标记Size;
        float r = 0;
        public int sizeUp = 0;
        public 矛标记特效2(Vector2 start, Vector2 end, float size, int life)
        {
            startPos = start;
            endPos = end;
            标记Size = size;

            this.life = life;
        }
        /// <summary>
        /// Same layout as 矛标记特效3, but the UVs are reassigned on every draw.
        /// </summary>
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            sLeaser.sprites = new FSprite[4];

            TriangleMesh.Triangle[] tris = new TriangleMesh.Triangle[]{
                new TriangleMesh.Triangle(0,1,2),
                new TriangleMesh.Triangle(1,2,3),
                new TriangleMesh.Triangle(4,5,6),
                new TriangleMesh.Triangle(5,6,7),
            };

            for (int i = 0; i < 4; i++)
            {
                sLeaser.sprites[i] = new TriangleMesh("pixel", tris, true, true) { color = new Color(255, 255, 0) };
            }


            AddToContainer(sLeaser, rCam, null);
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);

            Vector2 standVec = Custom.DirVec(startPos, endPos).normalized;
            Vector2 perpendicularVec = Custom.PerpendicularVector(standVec).normalized;

            standVec *= 2;
            perpendicularVec *= 0.2f;

            for (int i = 0; i < 4; i++)
            {
                TriangleMesh mesh = (sLeaser.sprites[i] as TriangleMesh);

                Vector2 pos = startPos - camPos;
                if (i == 1) pos = endPos - camPos;
                // x grows as life falls, so the base vertices slide forward along the direction.
                // At life 50, x is 0, and at life 40, x is 10, which puts them 20 units out
                // because standVec has length 2.
                int x = 50 - life;



                mesh.SetElementByName("pixel");
                // The perpendicular spread here is 0.2 × 50, so 10 units on each side. Vertices 1
                // and 2 stay fixed at 40 and 44 units.
                mesh.MoveVertice(0, pos + standVec * x + perpendicularVec * 50);
                mesh.MoveVertice(1, pos + standVec * 20f);
                mesh.MoveVertice(2, pos + standVec * 22f);
                mesh.MoveVertice(3, pos + standVec * x - perpendicularVec * 50);

                mesh.MoveVertice(4, pos - standVec * x + perpendicularVec * 50);
                mesh.MoveVertice(5, pos - standVec * 20);
                mesh.MoveVertice(6, pos - standVec * 22);
                mesh.MoveVertice(7, pos - standVec * x - perpendicularVec * 50);


                FAtlasElement element = mesh.element;
                mesh.UVvertices[0] = element.uvBottomLeft;
                mesh.UVvertices[1] = element.uvTopLeft;
                mesh.UVvertices[2] = element.uvBottomRight;
                mesh.UVvertices[3] = element.uvTopRight;

                mesh.UVvertices[4] = element.uvBottomLeft;
                mesh.UVvertices[5] = element.uvTopLeft;
                mesh.UVvertices[6] = element.uvBottomRight;
                mesh.UVvertices[7] = element.uvTopRight;
            }


        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            if (life < 39)
            {
                this.Destroy();
            }

        }
    }
    /// <summary>
    /// 组件
    /// </summary>
    public class 矛标记特效 : CosmeticSprite
    {


        public Vector2 startPos;
        public Vector2 endPos;
        public int life;
        public float 标记Size;
        float r = 0;
        /// <summary>
        /// Applied to the meshes only in InitiateSprites, so changing it after the sprites are
        /// created does not recolour them.
        /// </summary>
        public Color 标记颜色 = new Color(255, 255, 0);
        public int sizeUp = 0;
        public 矛标记特效(Vector2 start, Vector2 end, float size, int life)
        {
            startPos = start;
            endPos = end;
            标记Size = size;

            this.life = life;
        }
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            sLeaser.sprites = new FSprite[2];

            TriangleMesh.Triangle[] tris = new TriangleMesh.Triangle[]{
                new TriangleMesh.Triangle(0,1,2),
                new TriangleMesh.Triangle(1,2,3),
            };

            for (int i = 0; i < 2; i++)
            {
                sLeaser.sprites[i] = new TriangleMesh("pixel", tris, true, true) { color = 标记颜色 };
                TriangleMesh mesh = sLeaser.sprites[i] as TriangleMesh;

                mesh.SetElementByName("pixel");


                FAtlasElement element = mesh.element;

                mesh.UVvertices[0] = element.uvBottomLeft;
                mesh.UVvertices[1] = element.uvTopLeft;
                mesh.UVvertices[2] = element.uvBottomRight;
                mesh.UVvertices[3] = element.uvTopRight;
            }


            AddToContainer(sLeaser, rCam, null);
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);

            // Unlike the other two marks, standVec keeps unit length here, so the offsets are in
            // plain units.
            Vector2 standVec = Custom.DirVec(startPos, endPos).normalized;
            Vector2 perpendicularVec = Custom.PerpendicularVector(standVec).normalized;


            for (int i = 0; i < 2; i++)
            {
                TriangleMesh mesh = (sLeaser.sprites[i] as TriangleMesh);

                Vector2 pos = startPos - camPos;
                if (i == 1) pos = endPos - camPos;
                // While the sprite lives, life is at least 50, so x is 0 or negative. At life 60,
                // x is −10 and vertices 0 and 3 sit 25 units ahead, 10 to each side, behind the
                // tip at 35–40.
                int x = 50 - life;




                mesh.SetElementByName("pixel");
                mesh.MoveVertice(0, pos + standVec * x + perpendicularVec * 10 + standVec * 35);
                mesh.MoveVertice(1, pos + standVec * 40f);
                mesh.MoveVertice(2, pos + standVec * 35f);
                mesh.MoveVertice(3, pos + standVec * x - perpendicularVec * 10 + standVec * 35);
            }


        }

        /// <summary>
        /// It is destroyed once life drops below 50. A mark created with life 51 survives one
        /// update and is removed on the second.
        /// </summary>
        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            if (life < 50)
            {
                this.Destroy();
            }

        }
    }

}
