/*
 * Tracks fractional food per player in units of one sixteenth of a pip and pays it out once enough
 * builds up. The table is recreated with each new game, and each constructed player gets a zero
 * entry, so AddSixteenthFood must be called only for players created in the current game.
 */
using EighthFoodPoints;
using System.Collections.Generic;
using System.Security.Permissions;

namespace DontEatTheSpiders
{
    class SixteenthFood
    {
        /// <summary>
        /// A balance below one payout unit carries over between calls.
        /// </summary>
        private static Dictionary<Player, float> sixteenths;

        public static void OnEnable()
        {
            On.RainWorldGame.ctor += RainWorldGame_ctor;
            On.Player.ctor += Player_ctor;
        }
        private static void EighthPoint(Player self)
        {
            EighthFoodPoints.EighthFoodPoints.AddEighthFoodPoint(self);
        }
        public static void AddSixteenthFood(Player self, float count)
        {
            sixteenths[self] += count;
            // With eighth points on, every 2 units pays one eighth point; otherwise every 4 units
            // pays a quarter pip. A balance of 3.5 plus 1.5 makes 5, which pays two eighths
            // leaving 1, or one quarter leaving 1.
            if (DontEatTheSpiders.eighthPips && sixteenths[self] >= 2f)
            {
                while (sixteenths[self] >= 2f)
                {
                    sixteenths[self] -= 2f;
                    EighthPoint(self);
                }
            }
            else if (sixteenths[self] >= 4f)
            {
                while (sixteenths[self] >= 4f)
                {
                    sixteenths[self] -= 4f;
                    self.AddQuarterFood();
                }
            }
        }

        public static void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            // Guarded so a second add for the same player object does not throw.
            if (!sixteenths.ContainsKey(self))
            {
                sixteenths.Add(self, 0f);
            }
        }

        private static void RainWorldGame_ctor(On.RainWorldGame.orig_ctor orig, RainWorldGame self, ProcessManager manager)
        {
            orig(self, manager);
            // Balances are dropped here, so fractions do not carry from one game to the next.
            sixteenths = new Dictionary<Player, float>();
        }
    }
}
