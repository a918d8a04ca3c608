// Stand-ins for the two companion plug-ins: batfly storage's list of the creatures it stores, and
// the eighth-pip plug-in, which counts eighths of a pip per player and pays a quarter pip for two.
using System.Collections.Generic;

namespace BatflyStorage
{
    public class BatflyStorage
    {
        public static List<CreatureTemplate.Type> savedCreatures = new() { CreatureTemplate.Type.Fly };
    }
}

namespace EighthFoodPoints
{
    public class EighthFoodPoints
    {
        private static readonly Dictionary<Player, int> eighths = new();

        public static void AddEighthFoodPoint(Player player)
        {
            eighths.TryGetValue(player, out int count);
            if (++count == 2)
            {
                count = 0;
                player.AddQuarterFood();
            }
            eighths[player] = count;
        }
    }
}
