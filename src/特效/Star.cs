/*
 * Draws a short-lived star-shaped particle in a room and moves it each tick. InitiateSprites
 * builds a triangle fan for the mesh, and DrawSprites places its vertices every frame from the
 * star's position, rotation, size and remaining life. Update handles gravity, drag, spin decay,
 * bouncing off solid tiles and removal once life runs out. The two static helpers configure and
 * add preset stars to a room.
 */
using UnityEngine;

namespace 特效
{
    public class 星星 : CosmeticSprite
    {
        public int life;
        public int maxLife;
        /// <summary>
        /// Number of star tips; the mesh is sized from this in InitiateSprites, so changing it
        /// afterwards leaves the vertex count stale.
        /// </summary>
        public int pointed = 4;
        public Color color = Color.green;
        public Vector2 rotation = Vector2.zero;
        public float size = 20f;
        public float rotationSpeed = 0f;
        public float flashSpeed = 5f;
        public float flashRang = 1f;
        public float gravity = 0.3f;
        public bool rebound = false;
        public 星星(int life, Vector2 pos, Vector2 vel, Color color)
        {
            maxLife = life;
            this.life = life;
            lastPos = pos;
            this.pos = pos;
            this.vel = vel;
            this.color = color;
            // Random unit vector giving a random starting orientation.
            rotation = RWCustom.Custom.RNV();
        }
        public 星星(int life, Vector2 pos, Vector2 vel, Color color, Vector2 rotation)
        {
            maxLife = life;
            this.life = life;
            lastPos = pos;
            this.pos = pos;
            this.vel = vel;
            this.color = color;
            this.rotation = rotation;
        }
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);

            sLeaser.sprites = new FSprite[1];

            // The fan has pointed*2 triangles sharing vertex 0, so the mesh has pointed*2+2
            // vertices; for pointed=4 that is 8 triangles and 10 vertices.
            TriangleMesh.Triangle[] array = new TriangleMesh.Triangle[pointed* 2];

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new TriangleMesh.Triangle(0, i+1, i+2);
            }

            sLeaser.sprites[0] = new TriangleMesh("Futile_White", array, false, false) { color = color };

            AddToContainer(sLeaser, rCam, null);
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);

            TriangleMesh triangleMesh = sLeaser.sprites[0] as TriangleMesh;

            Vector2 drawPos = Vector2.Lerp(lastPos, pos, timeStacker);

            float radius;
            // Points alternate inner (even i) and outer (odd i) radius every 180/pointed degrees;
            // the last vertex lands one full turn past vertex 1, closing the fan.
            for (int i = 0; i < pointed * 2 + 2; i++)
            {
                float angle = i * (360f / pointed) / 2;
                Vector2 direction = RWCustom.Custom.rotateVectorDeg(rotation, angle);
                if (i % 2 == 0) radius = size / 2.5f;
                else radius = size;
                // While life is large the scale stays 0.6; near the end the sine term toggles
                // between 0.6 and 0.3, making the star flash.
                radius *= (Mathf.Sin(life / flashSpeed) * flashRang + flashRang + life) > 5f ? 0.6f : 0.3f;
                triangleMesh.MoveVertice(i, drawPos + direction * radius - camPos);
            }
            // Vertex 0 was placed as an inner point above and is overwritten as the fan centre.
            triangleMesh.MoveVertice(0, drawPos - camPos);
        }
        public override void Update(bool eu)
        {
            base.Update(eu);
            // Inside a solid tile life shrinks by a fifth each tick, rounded down, so it fades
            // faster.
            if (room.GetTile(pos).Solid) life = (int)(life * 0.8);
            if (rebound && room.GetTile(pos).Solid)
            {
                vel.y *= -1;
            }
            life-= 1;
            rotation = RWCustom.Custom.rotateVectorDeg(rotation, rotationSpeed);
            vel.y -= room.gravity * gravity;
            vel *= 0.9999f;
            rotationSpeed *= 0.9f;
            
            if (life <= 0) Destroy();
        }



        public static void 固定星(Room room, Vector2 pos, int pointed, Color color, float size, int? life)
        {
            // With the default life of 2 the star is destroyed after two updates.
            if (life == null) life = 2;
            星星 新特效 = new 特效.星星(life.Value, pos, Vector2.zero, color, Vector2.up);
            新特效.pointed = pointed;
            新特效.flashSpeed = 0.001f;
            新特效.flashRang = 5f;
            新特效.size = size;
            room.AddObject(新特效);
        }
        public static void 彩色星星(Room room, Vector2 pos)
        {
            星星 新特效 = new 特效.星星(300, pos, RWCustom.Custom.RNV() * 5, Color.green);
            新特效.rebound = true;
            新特效.color = RWCustom.Custom.HSL2RGB(UnityEngine.Random.value - 0.01f, 0.5f, 0.5f);
            // Integer Random.Range excludes the upper bound, giving 2 to 5 points.
            新特效.pointed = UnityEngine.Random.Range(2, 6);
            新特效.rotationSpeed = (UnityEngine.Random.value - 0.5f) * 3f;
            room.AddObject(新特效);
        }
    }
}
