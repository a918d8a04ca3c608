/*
 * Draws partly eaten edible creatures by adjusting the game's own graphics. Both hooks read
 * BitesLeft: a spider with one bite left loses its limb sprites, and a leech's body radius drops
 * to zero where it has been eaten.
 */
using UnityEngine;

namespace DontEatTheSpiders
{
    public static class GraphicsHooks
    {
        public static void OnEnable()
        {
            On.SpiderGraphics.DrawSprites += Spider_DrawSprites;
            On.LeechGraphics.Radius += Leech_Radius;
        }

        private static void Spider_DrawSprites(On.SpiderGraphics.orig_DrawSprites orig, SpiderGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // The original draws first so its output does not overwrite the visibility change
            // below for this frame.
            orig(self, sLeaser, rCam, timeStacker, camPos);
            if (self.spider is EdibleSpider && (self.spider as EdibleSpider).BitesLeft == 1)
            {
                // Loops over every LimbSprite index combination, 4 × 2 × 2 = 16 sprites, and hides
                // each one.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            sLeaser.sprites[self.LimbSprite(i, j, k)].isVisible = false;
                        }
                    }
                }
            }
        }

        private static float Leech_Radius(On.LeechGraphics.orig_Radius orig, LeechGraphics self, float bodyPos)
        {
            if (self.leech is EdibleLeech)
            {
                // No bites left hides the whole body; one bite left hides positions at 0.4 and
                // beyond, keeping only the part before that.
                if ((self.leech as EdibleLeech).BitesLeft == 0 || ((self.leech as EdibleLeech).BitesLeft == 1 && bodyPos >= 0.4f))
                {
                    return 0;
                }
            }
            return orig(self, bodyPos);
        }
    }
}
