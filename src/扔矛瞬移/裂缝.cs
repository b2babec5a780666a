/*
 * Defines three short-lived CosmeticSprite effects that draw a crack shape at the start and end
 * points of a line. 裂缝2 and 裂缝 build four meshes, each made of two crossed quads, sized by life −
 * 30 plus 2% of the line length. Crack builds two single quads sized by life − 30 alone. Each
 * Update lowers life by one and destroys the effect once life falls below 30, so the shapes shrink
 * steadily until they vanish. The end points are fixed at construction.
 */
using RWCustom;
using UnityEngine;

namespace 扔矛瞬移
{
    /// <summary>
    /// Differs from 裂缝 only in assigning a colour to its meshes at creation.
    /// </summary>
    public class 裂缝2:CosmeticSprite
    {
        /// <summary>
        /// Room coordinates; DrawSprites subtracts camPos to get screen positions.
        /// </summary>
        public Vector2 startPos;
        public Vector2 endPos;
        public float crackSize;
        public int sizeUp = 0;
    
        /// <summary>
        /// Drives both lifetime and size, since every drawn dimension scales with life − 30.
        /// </summary>
        public int life;

        public 裂缝2(Vector2 start, Vector2 end, float size,int life)
        {
            startPos = start;
            endPos = end;
            crackSize = size;
            this.life = life;

        }
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            // Sprite 1 is drawn at the end point and sprites 0, 2 and 3 at the start point, so
            // three of them overlap.
            sLeaser.sprites = new FSprite[4];
            // Triangles 0–1 cover the quad on vertices 0–3, and triangles 2–3 cover the quad on
            // vertices 4–7.
            TriangleMesh.Triangle[] array = new TriangleMesh.Triangle[]
            {
                new TriangleMesh.Triangle(0, 1, 2),
                new TriangleMesh.Triangle(1, 2, 3),
                new TriangleMesh.Triangle(4,5,6),
                new TriangleMesh.Triangle(5,6,7),

            };
            for (int i = 0; i < 4; i++)
            {
                sLeaser.sprites[i] = new TriangleMesh("pixel", array, true, true)
                {
                    color = new Color(255, 0, 0)
                };
            }
            // The sprites are new, so they must be attached to a container before they can draw.
            AddToContainer(sLeaser, rCam, null);

        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            Vector2 direction = Custom.DirVec(startPos, endPos).normalized;
            Vector2 normal = Custom.PerpendicularVector(direction).normalized;
            // Length term: 2% of the distance, so ends 100 apart add 2 to width.
            float multiplier = Vector2.Distance(startPos, endPos);
            multiplier *= 0.02f;
            normal *= 6f;
            for (int i = 0; i <4; i++)
            {
                TriangleMesh mesh = sLeaser.sprites[i] as TriangleMesh;

                // Subtracting camPos turns room coordinates into screen coordinates.
                Vector2 pos = startPos - camPos;
                if (i == 1) pos = endPos - camPos;

                // The half-width in pixels is 6 × width, because normal was scaled by 6. Example:
                // life 60 with ends 100 apart gives width 30 + 2 = 32, a half-width of 192, which
                // then shrinks by 6 per update.
                float width = life - 30 + multiplier;
                // The element is set before its UVs are read below.
                mesh.SetElementByName("pixel");
                //尖端左右两端距离更远，而后右右两端更近以形成掩盖，模拟锐度
                mesh.MoveVertice(0, pos + direction * 2f );
                // First quad is short and wide: ±2 along the line, ±6·width across it.
                mesh.MoveVertice(1, pos - normal * width );
                mesh.MoveVertice(2, pos + normal * width );
                mesh.MoveVertice(3, pos - direction * 2f);

                // Second quad is the first turned a quarter: ±6·width along the line, ±2 across.
                mesh.MoveVertice(4, pos + direction * 6f*width );
                // Dividing by 6 cancels the earlier ×6 scaling, giving a fixed half-width of 2 px
                // across the line.
                mesh.MoveVertice(5, pos - normal / 6f * 2f);
                mesh.MoveVertice(6, pos + normal / 6f * 2f);
                mesh.MoveVertice(7, pos - direction * 6f * width);
                //贴图UV到转换层内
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
        /// <summary>
        /// Decrement first, then test: life 30 still draws with width equal to the distance term
        /// alone, and life 29 is destroyed. A starting life below 31 is destroyed on the first
        /// update.
        /// </summary>
        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            if (life < 30) Destroy();
        }
    }
    /// <summary>
    /// Same shape and timing as 裂缝2, but without a colour assignment.
    /// </summary>
    public class 裂缝 : CosmeticSprite
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public float crackSize;
        public int sizeUp = 0;

        public int life;

        public 裂缝(Vector2 start, Vector2 end, float size, int life)
        {
            startPos = start;
            endPos = end;
            crackSize = size;
     
            this.life = life;
           
        }
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            // One sprite per loop index; index 1 goes to the end point.
            sLeaser.sprites = new FSprite[4];
            TriangleMesh.Triangle[] array = new TriangleMesh.Triangle[]
            {
                new TriangleMesh.Triangle(0, 1, 2),
                new TriangleMesh.Triangle(1, 2, 3),
                new TriangleMesh.Triangle(4,5,6),
                new TriangleMesh.Triangle(5,6,7),

            };
            for (int i = 0; i < 4; i++)
            {  
                sLeaser.sprites[i] = new TriangleMesh("pixel", array, true, true);
            }
            AddToContainer(sLeaser, rCam, null);
            
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            Vector2 direction = Custom.DirVec(startPos, endPos).normalized;
            Vector2 normal = Custom.PerpendicularVector(direction).normalized;
            // Ends 50 apart contribute 1 to width.
            float multiplier = Vector2.Distance(startPos, endPos);
            multiplier *= 0.02f;
            normal *= 6f;
            for (int i = 0; i < 4; i++)
            {
                TriangleMesh mesh = sLeaser.sprites[i] as TriangleMesh;
                
                // Screen position of the start point; sprite 1 switches to the end point.
                Vector2 pos =startPos-camPos;
                if (i == 1) pos = endPos - camPos;
             
                // Example: starting life 40 with ends 50 apart gives width 40 − 30 + 1 = 11,
                // dropping by 1 per update.
                float width=life - 30 + multiplier;
                mesh.SetElementByName("pixel");

                //尖端左右两端距离更远，而后右右两端更近以形成掩盖，模拟锐度
                mesh.MoveVertice(0, pos + direction * 2f );
                // With normal scaled by 6, width 11 puts these vertices 66 px to either side.
                mesh.MoveVertice(1, pos - normal * width);
                mesh.MoveVertice(2, pos + normal * width );
                mesh.MoveVertice(3, pos - direction * 2);

                // Width 11 places these tips 66 px along the line in each direction.
                mesh.MoveVertice(4, pos + direction * 6f*width );
                mesh.MoveVertice(5, pos - normal / 6f * 2f);
                mesh.MoveVertice(6, pos + normal / 6f * 2f);
                mesh.MoveVertice(7, pos - direction * 6f*width);
                //贴图UV到转换层内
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
        /// <summary>
        /// Decrements first, then destroys once life falls below 30, like 裂缝2.
        /// </summary>
        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            if (life<30)Destroy();
        }
    }
    /// <summary>
    /// Smaller variant: two sprites with one quad each and no length term.
    /// </summary>
    public class Crack : CosmeticSprite
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public float crackSize;
        public int sizeUp = 0;
        float wid;

        public int life;

        public Crack(Vector2 start, Vector2 end, float size, int life)
        {
            startPos = start;
            endPos = end;
            crackSize = size;
            this.life = life;

        }
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            base.InitiateSprites(sLeaser, rCam);
            // Sprite 0 sits at the start point and sprite 1 at the end point.
            sLeaser.sprites = new FSprite[2];
            TriangleMesh.Triangle[] array = new TriangleMesh.Triangle[]
            {
                new TriangleMesh.Triangle(0, 1, 2),
                new TriangleMesh.Triangle(1, 2, 3),

            } ;
            for (int i = 0; i < 2; i++)
            {
                sLeaser.sprites[i] = new TriangleMesh("pixel", array, true, true)
                {
                    color= new Color(255, 0, 0)
                };
            }
            AddToContainer(sLeaser, rCam, null);

        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            Vector2 direction = Custom.DirVec(startPos, endPos).normalized;
            Vector2 normal = Custom.PerpendicularVector(direction).normalized;
            normal *= 6f;
            for (int i = 0; i < 2; i++)
            {
                TriangleMesh mesh = sLeaser.sprites[i] as TriangleMesh;

                Vector2 pos = startPos - camPos;
                if (i == 1) pos = endPos - camPos;



                // Example: life 40 gives width 10, a half-width of 60 px across the line,
                // shrinking 6 px per update.
                int width = life - 30;
                mesh.SetElementByName("pixel");
                //尖端左右两端距离更远，而后右右两端更近以形成掩盖，模拟锐度
                mesh.MoveVertice(0, pos + direction * 2f);
                // Only the across-line extent scales with life; the along-line extent stays ±2.
                mesh.MoveVertice(1, pos - normal * width);
                mesh.MoveVertice(2, pos + normal * width);
                mesh.MoveVertice(3, pos - direction * 2);

            
                //贴图UV到转换层内
                FAtlasElement element = mesh.element;
                // Each quad maps the whole element to its four vertices.
                mesh.UVvertices[0] = element.uvBottomLeft;
                mesh.UVvertices[1] = element.uvTopLeft;
                mesh.UVvertices[2] = element.uvBottomRight;
                mesh.UVvertices[3] = element.uvTopRight;
            }

        }
        public override void Update(bool eu)
        {
            base.Update(eu);
            life--;
            sizeUp++;
            // A starting life L lasts until update L − 29 destroys it; life 40 is gone on the 11th
            // update.
            if (life < 30) Destroy();


        }
    }
}
