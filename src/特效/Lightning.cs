/*
 * A LightningBolt subclass whose constructor passes all four arguments unchanged.
 */
using MoreSlugcats;
using UnityEngine;

namespace 特效
{
    public class 再版闪电 : LightningBolt
    {
        public 再版闪电(Vector2 from, Vector2 target, int type, float width) : base(from, target, type, width)
        {
        }
    }
}
