/*
 * Takes over realization of abstract creatures whose type has a food slider, building edible
 * spider or leech objects in place of the game's own realization. The replacement runs only when
 * the scrounging challenge is on or that type's slider is above zero, and every other creature
 * goes straight to the original method. It repeats the room check, AI start and stuck-object
 * realization itself rather than calling the original.
 */
using System;

namespace DontEatTheSpiders
{
    public static class AbstractCreatureHook
    {
        public static void OnEnable()
        {
            On.AbstractCreature.Realize += Realize;
        }

        public static void Realize(On.AbstractCreature.orig_Realize orig, AbstractCreature self)
        {
            // ContainsKey is checked first so the dictionary indexer never throws for creature
            // types without a slider.
            if (DETSConfig.configurables.ContainsKey(self.creatureTemplate.type) && (DETSConfig.scroungingChallenge.Value || DETSConfig.configurables[self.creatureTemplate.type].Value > 0))
            {
                if (self.Room == null)
                {
                    return;
                }
                if (ModManager.MSC)
                {
                    self.CheckVoidseaArena();
                }
                // The voidsea check above still runs for a creature that is already realized; only
                // the building of a new object is skipped.
                if (self.realizedCreature != null)
                {
                    return;
                }
                if (self.creatureTemplate.type == CreatureTemplate.Type.Spider)
                {
                    self.realizedCreature = new EdibleSpider(self, self.world);
                }
                else if (self.creatureTemplate.type == CreatureTemplate.Type.Leech || (self.creatureTemplate.ancestor != null && self.creatureTemplate.ancestor.type == CreatureTemplate.Type.Leech))
                {
                    self.realizedCreature = new EdibleLeech(self, self.world);
                }
                if (ModManager.DLCShared)
                {
                    self.MSCRealizeCustom();
                }
                self.InitiateAI();
                // Both ends of every stick link are realized so no attachment refers to an
                // unrealized object.
                for (int i = 0; i < self.stuckObjects.Count; i++)
                {
                    if (self.stuckObjects[i].A.realizedObject == null)
                    {
                        self.stuckObjects[i].A.Realize();
                    }
                    if (self.stuckObjects[i].B.realizedObject == null)
                    {
                        self.stuckObjects[i].B.Realize();
                    }
                }
            } else orig(self);
        }
    }
}
