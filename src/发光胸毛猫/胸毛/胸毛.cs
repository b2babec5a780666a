/*
 * Adds one extra triangle-mesh sprite to players registered in 瞬移角色库, keeping it on the body and
 * in its colour. InitiateSprites appends the mesh to the sprite array and records its index.
 * AddToContainer moves the mesh into the Midground layer between sprites 3 and 9. DrawSprites
 * places its vertices each frame from sprite 3's position and the main chunk's rotation. Update
 * eases the colour toward a target colour. Players missing from the table are left alone by every
 * hook.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace 发光胸毛猫.胸毛
{
    public static class 胸毛
    {
       
        public static ConditionalWeakTable<Player, 胸毛资料> 瞬移角色库 = new();

        public static void Hook()
        {
            On.RainWorld.OnModsInit += 加载材质;
            On.PlayerGraphics.InitiateSprites += 玩家材质初始化;
            On.PlayerGraphics.AddToContainer += 加入图层;
            On.PlayerGraphics.DrawSprites += 绘制贴图;
            On.PlayerGraphics.Update += 变化胸毛颜色更新;
        }

        private static void 变化胸毛颜色更新(On.PlayerGraphics.orig_Update orig, PlayerGraphics self)
        {
            orig(self);
            if (!瞬移角色库.TryGetValue(self.player, out var data)) return;

            // Moves 30% of the remaining gap per update: a channel going from 0 to 1 reads 0.3,
            // 0.51, then 0.657.
            data.胸毛颜色 = Color.Lerp(data.胸毛颜色, data.变换颜色, 0.3f);
        }

        private static void 加载材质(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig.Invoke(self);
        }



        private static void 玩家材质初始化(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);

            if (!瞬移角色库.TryGetValue(self.player, out var data)) return;
            // Taking the old length as the index makes the new sprite the last element after the
            // resize.
            data.胸毛下标 = sLeaser.sprites.Length;
            Array.Resize(ref sLeaser.sprites, sLeaser.sprites.Length + 1);
            // Five separate triangles, each owning three consecutive vertices out of 0–14.
            var triangles = new TriangleMesh.Triangle[]
            {
                new(0, 1, 2),
                new(3, 4, 5),
                new(6, 7, 8),
                new(9, 10, 11),
                new(12, 13, 14),

            };
            sLeaser.sprites[data.胸毛下标] = new TriangleMesh("Futile_White", triangles, false, false);
            // Rerunning AddToContainer now that the sprite exists lets 加入图层 move it into its
            // layer.
            self.AddToContainer(sLeaser, rCam, null);
        }

        private static void 加入图层(On.PlayerGraphics.orig_AddToContainer orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            orig.Invoke(self, sLeaser, rCam, newContatiner);

            if (!瞬移角色库.TryGetValue(self.player, out var data)) return;

            // An index of 0 means InitiateSprites has not yet added the sprite, so earlier
            // AddToContainer calls skip the move.
            var hasChestSprite = data.胸毛下标 > 0
                && sLeaser.sprites.Length > data.胸毛下标;

            if (!hasChestSprite) return;

            var chestSprite = sLeaser.sprites[data.胸毛下标];
            rCam.ReturnFContainer("Midground").AddChild(chestSprite);
            // Orders the sprite above sprite 3 and below sprite 9 in draw order.
            chestSprite.MoveInFrontOfOtherNode(sLeaser.sprites[3]);
            chestSprite.MoveBehindOtherNode(sLeaser.sprites[9]);
        }

        private static void 绘制贴图(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            
            if (!瞬移角色库.TryGetValue(self.player, out var data)) return;
            // After the original DrawSprites this position is already on screen, so no camPos
            // subtraction is needed.
            var pos = sLeaser.sprites[3].GetPosition();

            var rotation = self.player.mainBodyChunk.Rotation;
         
            // Each vertex is pos plus an along-body offset (rotation) and a sideways offset
            // (rotation2).
            var rotation2 = Vector2.Perpendicular(-rotation);
          
            var mesh = sLeaser.sprites[data.胸毛下标] as TriangleMesh;
            // Triangles 0 and 1 mirror each other: a narrow base 13 back and a tip 22 back, 6 out
            // to either side.
            mesh.MoveVertice(0, pos - rotation2 * 2 - rotation * 13);
            mesh.MoveVertice(1, pos + rotation2 * 1 - rotation * 13);
            mesh.MoveVertice(2, pos - rotation2 * 6 - rotation * 22);
            mesh.MoveVertice(3, pos + rotation2 * 2 - rotation * 13);
            mesh.MoveVertice(4, pos - rotation2 * 1 - rotation * 13);
            mesh.MoveVertice(5, pos + rotation2 * 6 - rotation * 22);
            // Triangles 2 and 3 share a 10-wide base 13 back, with apexes 18 and 8 back along the
            // body.
            mesh.MoveVertice(6, pos - rotation2 * 0 - rotation*5 - rotation * 13);
            mesh.MoveVertice(7, pos - rotation2*5 - rotation *0 - rotation * 13);
            mesh.MoveVertice(8, pos + rotation2 * 5 - rotation * 0 - rotation * 13);
            mesh.MoveVertice(9, pos - rotation2 * 0 + rotation*5 - rotation * 13);
            mesh.MoveVertice(10, pos - rotation2 * 5 - rotation * 0-rotation *13);
            mesh.MoveVertice(11, pos + rotation2 * 5 - rotation * 0-rotation * 13);

            mesh.MoveVertice(12, pos - rotation2 *30 - rotation * 30);
            mesh.MoveVertice(13, pos - rotation2 * 30 - rotation * 30);
            mesh.MoveVertice(14, pos + rotation2 * 30 - rotation * 30);

            // Applied every frame, so the eased colour from the Update hook shows at once.
            sLeaser.sprites[data.胸毛下标].color = data.胸毛颜色;
        }
    }
}
