/*
 * Changes how players handle the edible spiders and leeches and how the scrounging challenge
 * limits diet. ObjectEaten turns a zero-nourishment meal of these creatures into fractional food
 * through SixteenthFood before the original runs. It relies on SlugcatStatsHook to report that
 * zero. Grabbing, meat eating and a rare grab sound are adjusted alongside.
 */
namespace DontEatTheSpiders
{
    public static class PlayerHook
    {
        public static void OnEnable()
        {
            On.Player.CanEatMeat += CanEatMeat;
            On.Player.Grabability += Grabability;
            On.Player.ObjectEaten += ObjectEaten;
            On.Player.SlugcatGrab += SlugcatGrab;
        }

        public static bool CanEatMeat(On.Player.orig_CanEatMeat orig, Player self, Creature crit)
        {
            // The challenge blocks eating meat from any creature.
            if (DETSConfig.scroungingChallenge.Value)
            {
                return false;
            }
            else
            {
                return orig(self, crit);
            }
        }

        public static Player.ObjectGrabability Grabability(On.Player.orig_Grabability orig, Player self, PhysicalObject obj)
        {
            // Allows a one-hand grab once the creature is dead, or while it is stunned if the
            // slugcat class can maul.
            if ((obj is EdibleSpider || obj is EdibleLeech) && ((obj as Creature).dead || ((obj as Creature).Stunned && SlugcatStats.SlugcatCanMaul(self.SlugCatClass))))
            {
                return Player.ObjectGrabability.OneHand;
            }
            return orig(self, obj);
        }
        public static void ObjectEaten(On.Player.orig_ObjectEaten orig, Player self, IPlayerEdible edible)
            {
            // Nourishment is 0 for these creatures except for Saint when ModManager.MSC is on,
            // where SlugcatStatsHook reports -1, so Saint skips this branch.
            if (self.room != null && SlugcatStats.NourishmentOfObjectEaten(self.slugcatStats.name, edible) == 0 && (edible is EdibleSpider || edible is EdibleLeech))
            {
                if (DETSConfig.scroungingChallenge.Value)
                {
                    // 2 sixteenths, an eighth of a pip.
                    SixteenthFood.AddSixteenthFood(self, 2f);
                }
                else
                {
                    float critValue = DETSConfig.configurables[(edible as Creature).abstractCreature.creatureTemplate.type].Value;
                    // A temporary fly is realized only to read a fly's nourishment. That value
                    // times the slider is added as sixteenths, so with a fly worth n and the
                    // slider at 2 the player gets 2n sixteenths.
                    AbstractCreature fakeEdible = new(self.room.world, StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.Fly), null, new WorldCoordinate(self.room.abstractRoom.index, 0, 0, 0), new EntityID());
                    fakeEdible.Realize();
                        SixteenthFood.AddSixteenthFood(self, SlugcatStats.NourishmentOfObjectEaten(self.slugcatStats.name, fakeEdible.realizedCreature as IPlayerEdible) * critValue);
                    fakeEdible.Destroy();
                }
            }
            else if (DETSConfig.scroungingChallenge.Value)
            {
                // Other food under the challenge is scaled from the White slugcat's value, divided
                // by 4.
                SixteenthFood.AddSixteenthFood(self, SlugcatStats.NourishmentOfObjectEaten(SlugcatStats.Name.White, edible) / 4);
            }
            // The original always runs, after any extra food has been added.
            orig(self, edible);
        }
        public static void SlugcatGrab(On.Player.orig_SlugcatGrab orig, Player self, PhysicalObject obj, int graspUsed)
        {
            orig(self, obj, graspUsed);
            // Random.value <= 0.01 gives about a one in a hundred chance per grab.
            if (ModManager.MSC && self.SlugCatClass == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Sofanthiel && obj is EdibleSpider && UnityEngine.Random.value <= 0.01f)
            {
                self.room.PlaySound(DontEatTheSpiders.DETSSound, 0.5f, 1, 1);
            }
        }
    }
}
