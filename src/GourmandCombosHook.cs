/*
 * Registers each configured creature type in the Gourmand crafting tables, giving it a new index
 * and enlarging the crafting grids to fit. A first pass appends one index per type and grows the
 * grids. Only after all are added does a second pass write library data for the new rows and
 * columns, so every type's index exists when pairs between them are set. Each type is then set to
 * produce a dangle fruit when combined with a fly or with any configured type, itself included.
 */
using MoreSlugcats;
using System;
using System.Linq;
using UnityEngine;


namespace DontEatTheSpiders
{
    public static class GourmandCombosHook
    {
        /// <summary>
        /// Returns a copy enlarged by x rows and y columns. Old cells keep their positions, and new
        /// cells hold the default value.
        /// </summary>
        private static GourmandCombos.CraftDat[,] ExtendCraftingTable(GourmandCombos.CraftDat[,] table, int x, int y)
        {
            int numRows = table.GetLength(0);
            int numCols = table.GetLength(1);
            GourmandCombos.CraftDat[,] newTable = new GourmandCombos.CraftDat[numRows + x, numCols + y];

            for (int i = 0; i < numRows; i++)
            {
                for (int j = 0; j < numCols; j++)
                {
                    newTable[i, j] = table[i, j];
                }
            }

            return newTable;
        }

        public static void OnEnable()
        {
            for (int i = 0; i < DETSConfig.configurables.Keys.ToArray().Length; i++)
            {
                CreatureTemplate.Type crit = DETSConfig.configurables.Keys.ToArray()[i];
                // The next index is the current library size; if the library held 40 entries, the
                // first configured type gets 40, the next 41, and so on.
                int critNum = GourmandCombos.critsLibrary.Count;
                GourmandCombos.critsLibrary[crit] = critNum;
                // The critter-object grid gains only a row, while the critters-only grid gains a
                // row and a column because creatures sit on both of its axes.
                GourmandCombos.craftingGrid_CritterObjects = ExtendCraftingTable(GourmandCombos.craftingGrid_CritterObjects, 1, 0);
                GourmandCombos.craftingGrid_CrittersOnly = ExtendCraftingTable(GourmandCombos.craftingGrid_CrittersOnly, 1, 1);
            }
            for (int i = 0; i < DETSConfig.configurables.Keys.ToArray().Length; i++)
            {
                CreatureTemplate.Type crit = DETSConfig.configurables.Keys.ToArray()[i];

                for (int j = 0; j < GourmandCombos.craftingGrid_CritterObjects.GetLength(0); j++)
                {
                    for (int k = 0; k < GourmandCombos.craftingGrid_CritterObjects.GetLength(1); k++)
                    {
                        GourmandCombos.CraftDat combo = GourmandCombos.craftingGrid_CritterObjects[j, k];
                        // Only cells in this type's row are passed on, with argument 1 for the
                        // critter-object grid.
                        if (j == GourmandCombos.critsLibrary[crit])
                        {
                            GourmandCombos.SetLibraryData(GourmandCombos.critsLibrary[crit], k, 1, combo.type, combo.crit);
                        }
                    }
                }

                for (int j = 0; j < GourmandCombos.craftingGrid_CrittersOnly.GetLength(0); j++)
                {
                    for (int k = 0; k < GourmandCombos.craftingGrid_CrittersOnly.GetLength(1); k++)
                    {
                        GourmandCombos.CraftDat combo = GourmandCombos.craftingGrid_CrittersOnly[j, k];
                        if (j == GourmandCombos.critsLibrary[crit])
                        {
                            GourmandCombos.SetLibraryData(GourmandCombos.critsLibrary[crit], k, 2, combo.type, combo.crit);
                        }
                        // In the square critters-only grid the type's column is handled too,
                        // passing the other axis index j.
                        if (k == GourmandCombos.critsLibrary[crit])
                        {
                            GourmandCombos.SetLibraryData(GourmandCombos.critsLibrary[crit], j, 2, combo.type, combo.crit);
                        }
                    }
                }
                // Sets the result of pairing the type with a fly to a dangle fruit.
                GourmandCombos.SetLibraryData(GourmandCombos.critsLibrary[crit], GourmandCombos.critsLibrary[CreatureTemplate.Type.Fly], 2, AbstractPhysicalObject.AbstractObjectType.DangleFruit);
                // Includes the type itself, so two of the same creature also combine into a dangle
                // fruit.
                for (int j = 0; j < DETSConfig.configurables.Keys.ToArray().Length; j++)
                {
                    GourmandCombos.SetLibraryData(GourmandCombos.critsLibrary[crit], GourmandCombos.critsLibrary[DETSConfig.configurables.Keys.ToArray()[j]], 2, AbstractPhysicalObject.AbstractObjectType.DangleFruit);
                }
            }
        }
    }
}
