/*
 * Lets spears feed from and impale edible spiders and leeches. A live target hit by a spear that
 * passes Spear_NeedleCanFeed records the meal in the story session and credits the thrower with
 * its slider value in sixteenths. The spear then tries to impale the target, and the original hit
 * logic runs afterward in every case.
 */
namespace DontEatTheSpiders
{
    public static class SpearHook
    {
        public static void OnEnable()
        {
            On.Spear.HitSomethingWithoutStopping += HitSomethingWithoutStopping;
        }

        public static void HitSomethingWithoutStopping(On.Spear.orig_HitSomethingWithoutStopping orig, Spear self, PhysicalObject obj, BodyChunk chunk, PhysicalObject.Appendage appendage)
        {
            if (obj is EdibleSpider || obj is EdibleLeech)
            {
                // Read before impaling so the feed check sees the target's state at impact.
                bool dead = false;
                if (obj is Creature)
                {
                    dead = (obj as Creature).dead;
                }
                if (!dead && self.Spear_NeedleCanFeed())
                {
                    if (self.room.game.IsStorySession)
                    {
                        if (self.room.game.GetStorySession.playerSessionRecords != null)
                        {
                            self.room.game.GetStorySession.playerSessionRecords[((self.thrownBy as Player).abstractCreature.state as PlayerState).playerNumber].AddEat(obj);
                        }
                    }
                    // The slider value goes in as sixteenths directly, so a slider at 1 credits
                    // one sixteenth.
                    SixteenthFood.AddSixteenthFood(self.thrownBy as Player, DETSConfig.configurables[(obj as Creature).abstractCreature.creatureTemplate.type].Value);
                }
                self.TryImpaleSmallCreature(obj as Creature);
            }
            orig(self, obj, chunk, appendage);
        }
    }
}
