/*
 * Two creature subclasses, one spider and one leech, that the player eats in two bites. The first
 * bite kills the creature. The second reports it to Player.ObjectEaten, releases the grasp and
 * starts a three-update countdown that ends in Destroy. FoodPoints is zero because food is granted
 * through the player and stats hooks, and the graphics hooks read BitesLeft to hide eaten parts.
 */
namespace DontEatTheSpiders
{
    class EdibleLeech : Leech, IPlayerEdible
    {
        /// <summary>
        /// Starts at 2 and drops by one per bite; the graphics hooks read it through BitesLeft.
        /// </summary>
        private int bites;
        /// <summary>
        /// Zero until the final bite, then counts down from 3 in Update; while it is nonzero,
        /// further bites cannot call ObjectEaten again.
        /// </summary>
        private int eaten;
        public EdibleLeech(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
        {
            bites = 2;
        }

        public void BitByPlayer(Creature.Grasp grasp, bool eu)
        {
            bites--;
            if (!dead)
            {
                Die();
            }
            room.PlaySound(SoundID.Slugcat_Bite_Slime_Mold, mainBodyChunk.pos);
            mainBodyChunk.MoveFromOutsideMyUpdate(eu, grasp.grabber.mainBodyChunk.pos);
            if (bites < 1 && eaten == 0)
            {
                (grasp.grabber as Player).ObjectEaten(this);
                // The hand is freed right away rather than after the countdown.
                grasp.Release();
                eaten = 3;
            }
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            if (eaten > 0)
            {
                // With eaten set to 3, Destroy happens on the third Update after the final bite.
                eaten--;
                if (eaten == 0)
                {
                    Destroy();
                }
            }
        }

        public void ThrowByPlayer() { }

        public int BitesLeft => bites;

        public bool Edible => true;

        public int FoodPoints => 0;

        public bool AutomaticPickUp => true;
    }

    class EdibleSpider : Spider, IPlayerEdible
    {
        private int bites;
        private int eaten;
        public EdibleSpider(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
        {
            bites = 2;
        }

        public void BitByPlayer(Creature.Grasp grasp, bool eu)
        {
            bites--;
            if (!dead)
            {
                Die();
            }
            // The final bite plays a separate sound from the first.
            room.PlaySound(bites == 0 ? SoundID.Slugcat_Final_Bite_Fly : SoundID.Slugcat_Bite_Fly, mainBodyChunk.pos);
            mainBodyChunk.MoveFromOutsideMyUpdate(eu, grasp.grabber.mainBodyChunk.pos);
            if (bites < 1 && eaten == 0)
            {
                (grasp.grabber as Player).ObjectEaten(this);
                grasp.Release();
                eaten = 3;
            }
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            if (eaten > 0)
            {
                eaten--;
                if (eaten == 0)
                {
                    Destroy();
                }
            }
        }

        public void ThrowByPlayer() { }

        public int BitesLeft => bites;

        public bool Edible => true;

        public int FoodPoints => 0;

        public bool AutomaticPickUp => true;
    }
}
