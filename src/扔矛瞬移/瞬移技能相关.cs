/*
 * Implements the spear warp: after throwing a spear, a registered player who presses jump moves
 * every body chunk to that spear. Player_ctor registers players in Plugin.飞雷神 when the all-cats
 * option is on or the character flag is set. Player_ThrownSpear records the latest spear and tints
 * it. Player_Update checks the menu switches and 满足能力发动条件, which also charges cooldown and burden,
 * then moves the player and adds effects. Teleportinghook attaches these hooks, including a second
 * Update hook that marks the spear while a warp is possible.
 */
using RWCustom;
using UnityEngine;
namespace 扔矛瞬移
{
    static partial class 瞬移技能相关
    {
        public static void Teleportinghook()
        {
            On.Player.ctor += Player_ctor;
            On.Player.UpdateAnimation += Player_UpdateAnimation;
            On.Player.Update += Player_Update;
            On.Player.ThrownSpear += Player_ThrownSpear;
            On.Player.Jump += Player_Jump;
     
            On.Player.Update += 标记矛的特效;
        }


        public static void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            // user.Update runs before any switch check, so it runs every frame for registered
            // players even while the skill is off.
            if (!Plugin.飞雷神.TryGetValue(self, out WarpSpearUser user)) return;
            user.Update();

            if (!Plugin.菜单.瞬移技能开关.Value) return;
            // The burden cap blocks warping only while the burden system is enabled.
            if (Plugin.菜单.负担系统.Value && user.WarpBurden >= WarpSpearUser.瞬移次数上限) return;
            // Kept as the last gate because success charges cooldown and burden.
            if (!满足能力发动条件(user.spear, self)) return;

            Vector2 起点 = self.mainBodyChunk.pos;
            // Setting lastPos as well keeps the old position out of this frame's interpolation.
            foreach (BodyChunk chunk in self.bodyChunks)
            {
                chunk.pos = user.spear.firstChunk.pos;
                chunk.lastPos = user.spear.firstChunk.pos;
            }
            // The start is captured before the move, so the crack spans the old and new positions;
            // life 60 lasts until the 31st update destroys it.
            self.room.AddObject(new 裂缝2(起点, self.mainBodyChunk.pos, 1f, 60));
            if (Plugin.菜单.星星.Value)
            {
                for (int i = 0; i < 5; i++)
                {
                    特效.星星.彩色星星(self.room, self.mainBodyChunk.pos);
                }
            }
        }

        public static void Player_UpdateAnimation(On.Player.orig_UpdateAnimation orig, Player self)
        {
            orig.Invoke(self);
            if (Plugin.飞雷神.TryGetValue(self, out WarpSpearUser user) && user.WarpCD > 0)
            {
                // Overrides whatever animation the original chose for as long as the cooldown is
                // positive.
                self.animation = Player.AnimationIndex.Flip;
            }
        }

        static void 标记矛的特效(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            if (!Plugin.菜单.瞬移矛明显提示.Value || !Plugin.飞雷神.TryGetValue(self, out WarpSpearUser user)) return;
            // The marker shows only for a spear in the same room, off cooldown and, as checked
            // next, not held.
            if (user.spear == null || user.spear.room != self.room || user.WarpCD > 0) return;
            for (int i = 0; i < self.grasps.Length; i++)
            {
                if (self.grasps[i] != null && self.grasps[i].grabbed == user.spear) return;
            }
            // A new marker object is added on every qualifying update, each lasting from life 50.
            self.room.AddObject(new 矛标记特效(user.spear.firstChunk.pos, self.mainBodyChunk.pos, 1f, 50) { 标记颜色 = WarpSpearUser.GetMarkColor(self) });
        }

        static void 扎中生物改变状态时取消标记(On.Weapon.orig_ChangeMode orig, Weapon self, Weapon.Mode newMode)
        {
            orig.Invoke(self, newMode);
    
           if (newMode == Weapon.Mode.StuckInCreature)
            {
            }
        }
        //判断玩家所需要的条件是否满足
        public static bool 满足能力发动条件(Spear spear, Player self)
        {


            if (spear == null) return false;
            if (spear.room != self.room) return false;
            // Outside the Flip animation, a warp is possible only when gravity is zero or below.
            if (self.animation != Player.AnimationIndex.Flip && self.gravity > 0) return false;
            
            // input[0] is this frame and input[1] the previous one, so this is true only on the
            // frame jump goes down.
            bool jumpPressed = self.input[0].jmp && !self.input[1].jmp;
            if (!jumpPressed) return false;
            for (int i = 0; i < self.grasps.Length; i++)
            {//猫手上没有在拿着矛
                if (self.grasps[i] != null && self.grasps[i].grabbed == spear)
                {
                    return false;
                }
   
            }
            // Success adds CD间隔 to WarpCD and, with burden on, 疲惫恢复所需帧 to WarpBurden, so a true
            // result must lead to a warp.
            if (ExPlayer.BlinkData(self).WarpCD > 0)
            {
                return false;
            }
            else
            {
                ExPlayer.BlinkData(self).WarpCD += WarpSpearUser.CD间隔;

                if (Plugin.菜单.负担系统.Value)
                {
                    ExPlayer.BlinkData(self).WarpBurden += WarpSpearUser.疲惫恢复所需帧;
                }
                return true;
            }
        }

        //如果扔向背后再跳跃，会发生多段跳，多段跳时扔出的矛和现在的情况不相似
        public static void Player_Jump(On.Player.orig_Jump orig, Player self)
        {
            orig.Invoke(self);
            if (Plugin.飞雷神.TryGetValue(self, out WarpSpearUser user))
            { 
                // Holding a direction other than the facing direction at jump time forces Flip,
                // which the warp check accepts.
                if(self.input[0].x != self.ThrowDirection && self.input[0].x != 0)
                {
                    
                    self.animation = Player.AnimationIndex.Flip;
                }
            
            }
        }
        public static void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig.Invoke(self, abstractCreature, world);
            //判断是否启用瞬移猫，是否全局模式
            if (Plugin.菜单.全猫通用.Value || (Plugin.瞬移.TryGet(self, out bool value) && value))
            {
                // ConditionalWeakTable.Add throws if the player already has an entry.
                Plugin.飞雷神.Add(self, new WarpSpearUser(self));
            }
        }

        public static void Player_ThrownSpear(On.Player.orig_ThrownSpear orig, Player self, Spear spear)
        {
            orig.Invoke(self, spear);

            if (Plugin.飞雷神.TryGetValue(self, out WarpSpearUser user))
            {

                if (user.spear != null)
                {
                    // Only the latest spear is tracked, so the previous spear reverts to the
                    // palette's black.
                    user.spear.color = self.room.game.cameras[0].currentPalette.blackColor;
                }
                user.spear = spear;

                spear.color = self.ShortCutColor();
                //如果启用了瞬移猫
                if (Plugin.瞬移.TryGet(self, out bool value) && value)
                    spear.spearDamageBonus *= Custom.LerpMap(Plugin.菜单.瞬移猫伤害量.Value, 0, 19, 0, 2);
            }
        }



    }
}
