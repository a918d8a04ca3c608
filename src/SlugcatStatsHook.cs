/*
 * Overrides food values. Edible spiders and leeches give 0, or -1 for Saint when MSC is on, so
 * PlayerHook pays their food itself. Under the scrounging challenge other objects give their own
 * FoodPoints instead of the game's per-slugcat value.
 */
namespace DontEatTheSpiders
{
    public static class SlugcatStatsHook
    {
        public static void OnEnable()
        {
            On.SlugcatStats.NourishmentOfObjectEaten += NourishmentOfObjectEaten;
        }
        public static int NourishmentOfObjectEaten(On.SlugcatStats.orig_NourishmentOfObjectEaten orig, SlugcatStats.Name slugcatIndex, IPlayerEdible eatenobject)
        {
            if (eatenobject is EdibleSpider || eatenobject is EdibleLeech)
            {
                return ModManager.MSC && slugcatIndex == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint ? -1 : 0;
            }
            else if (DETSConfig.scroungingChallenge.Value)
            {
                return eatenobject.FoodPoints;
            }
            else return orig(slugcatIndex, eatenobject);
        }
    }
}
