/*
 * Three Player hooks, registered from Plugin.OnEnable. After each Player.Update, the Update hook
 * copies the mark colour into the player's 胸毛资料 and picks a display colour: the mark colour while
 * a warp is possible, the palette's black otherwise. The Collide and UpdateAnimation hooks change
 * jumping and sliding, and only for 瞬移 characters with the menu's 动作系统 option on.
 */
using SlugBase.DataTypes;
using System;

namespace 移动相关
{
    public partial class 移动相关
    {

        public static readonly PlayerColor MarkColor = new PlayerColor("Mark");


        public static void Hook()
        {
            On.Player.UpdateAnimation += Player_UpdateAnimation;
            On.Player.Update += 改变胸毛颜色;
            On.Player.Collide += 碰撞;
        }
        private static void 改变胸毛颜色(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);

            // TryGetValue does not create entries, so only players that already have a
            // WarpSpearUser are recoloured.
            if (!扔矛瞬移.Plugin.飞雷神.TryGetValue(self, out 扔矛瞬移.WarpSpearUser user)) return;

            胸毛资料 data = user.玩家胸毛信息;
            data.正常胸毛颜色 = 扔矛瞬移.WarpSpearUser.GetMarkColor(self);
            bool 可以瞬移 = user.WarpCD == 0 && (!扔矛瞬移.Plugin.菜单.负担系统.Value || user.WarpBurden < 扔矛瞬移.WarpSpearUser.瞬移次数上限);
            data.变换颜色 = 可以瞬移 ? data.正常胸毛颜色 : self.room.game.cameras[0].currentPalette.blackColor;
        }
        private static void 碰撞(On.Player.orig_Collide orig, Player self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            orig.Invoke(self, otherObject, myChunk, otherChunk);

            if (!扔矛瞬移.Plugin.瞬移.TryGet(self, out bool i) || !i) return;

            if (!扔矛瞬移.Plugin.菜单.动作系统.Value) return; //判定是否打开动作系统


            // Any collision while a jump boost or jump input is pending switches the player into a
            // flip.
            if (self.jumpBoost > 0f || self.wantToJump > 0)
            {
                self.animation = Player.AnimationIndex.Flip;
            }
        }
        private static void Player_UpdateAnimation(On.Player.orig_UpdateAnimation orig, Player self)
        {
            orig.Invoke(self);

            if (!扔矛瞬移.Plugin.瞬移.TryGet(self, out bool i) || !i) return;

            if (!扔矛瞬移.Plugin.菜单.动作系统.Value) return; //判定是否打开动作系统

            // The slide setup is forced every frame while the option is on, overriding whatever
            // the original animation update set.
            self.initSlideCounter = 30;

            if (self.animation == Player.AnimationIndex.StandOnBeam || self.animation == Player.AnimationIndex.BeamTip)
            {
                // On a beam, a running slide counter keeps counting up and is reset to 0 once it
                // passes 20.
                if (self.slideCounter > 0) self.slideCounter++;
                if (self.slideCounter > 20) self.slideCounter = 0;

            }
            if (self.animation == Player.AnimationIndex.CrawlTurn && self.canJump > 0 && self.wantToJump > 0)
            {
                self.slideDirection = -self.input[0].x;
                self.slideCounter = 5;
                self.standing = true;
            }

            // It triggers when the held direction opposes the lower chunk's horizontal motion,
            // with a velocity of 0 counted as leftward. For example, input x 1, lower chunk vel.x
            // −2 and main chunk speed 2 give slideCounter 3 and slideDirection −1.
            if (self.input[0].x != 0 && self.input[0].x != (self.bodyChunks[1].vel.x > 0 ? 1 : -1) && Math.Abs(self.mainBodyChunk.vel.x) > 0.1f)
            {
                self.slideCounter = 3;
                self.slideDirection = -self.input[0].x;
            }

            // Rocket jumps are always turned into flips, with the slide direction opposite to the
            // held input.
            if (self.animation == Player.AnimationIndex.RocketJump)
            {
                self.animation = Player.AnimationIndex.Flip;
                self.slideDirection = -self.input[0].x;
            }


        }

    }
}
