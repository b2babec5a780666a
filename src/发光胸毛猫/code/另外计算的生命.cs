/*
 * Tracks extra damage that each Player takes from spears thrown by warp users and writes it into
 * that player's permanent damage tracking. Player_ctor attaches a module to each constructed
 * player through a ConditionalWeakTable. Spear_HitSomething adds the spear's scaled bonus to the
 * target's module before the normal hit logic runs. Hook must be called for either to take effect.
 */
using System.Runtime.CompilerServices;
using 扔矛瞬移;

namespace 发光胸毛猫.code
{
    public class 另外计算的生命
    {
        private Player player;
        private double damage = 0d;

        public static ConditionalWeakTable<Player, 另外计算的生命> modules = new ConditionalWeakTable<Player, 另外计算的生命>();

        public 另外计算的生命(Player player)
        {
            this.player = player;
        }

        public static void Hook()
        {
            On.Player.ctor += Player_ctor;
            On.Spear.HitSomething += Spear_HitSomething;
        }

        private static bool Spear_HitSomething(On.Spear.orig_HitSomething orig, Spear self, SharedPhysics.CollisionResult result, bool eu)
        {
            Player thrower = self.thrownBy as Player;
            Player target = result.obj as Player;
            if (target != null)
            {
                if (thrower != null && Plugin.飞雷神.TryGetValue(thrower, out WarpSpearUser user))
                {
                    // The module was attached in Player_ctor, which runs for every constructed
                    // Player.
                    modules.TryGetValue(target, out 另外计算的生命 life);
                    float bonus = self.spearDamageBonus;
                    if (self.bugSpear)
                    {
                        bonus *= 3f;
                    }
                    // Example: bonus 1 on a bug spear becomes 3, and with a resistance of 1 the
                    // hit adds 3.
                    double hurt = bonus / target.Template.baseDamageResistance;
                    life.damage += hurt;
                    // Example: hits of 0.4 each give running totals of 0.4, 0.8 and 1.2, and only
                    // on the third hit is tracking overwritten with 1.2.
                    target.playerState.permanentDamageTracking -= hurt;
                    if (life.damage >= 1d) target.playerState.permanentDamageTracking = life.damage;
                }
            }
            // The original runs after the bookkeeping, so the usual hit handling still applies.
            return orig.Invoke(self, result, eu);
        }

        private static void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig.Invoke(self, abstractCreature, world);
            modules.Add(self, new 另外计算的生命(self));
        }
    }
}
