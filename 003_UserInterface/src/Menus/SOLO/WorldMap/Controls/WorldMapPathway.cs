/*
 * Supplies the node positions for a scenario's world map: one zigzag of 15 points, x stepping 100
 * from -400 to 1000 and y alternating 0 and 400. GetPathway returns the scenario's entry, or the
 * first entry for any index outside the list, e.g. -1 or 11.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    class WorldMapPathway
    {
        private static Vector2[] pathway = 
        {
            new Vector2(-400, 0),
            new Vector2(-300, 400),
            new Vector2(-200, 0),
            new Vector2(-100, 400),
            new Vector2(0, 0),
            new Vector2(100, 400),
            new Vector2(200, 0),
            new Vector2(300, 400),
            new Vector2(400, 0),
            new Vector2(500, 400),
            new Vector2(600, 0),
            new Vector2(700, 400),
            new Vector2(800, 0),
            new Vector2(900, 400),
            new Vector2(1000, 0),
        };

        /// <summary>
        /// All 11 entries are the same shared array, so every scenario index from 0 to 10 gets the
        /// same points.
        /// </summary>
        private static List<Vector2[]> pathways = new List<Vector2[]>() { pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway };

        public static Vector2[] GetPathway(int scenarioIndex)
        {
            var pathway = pathways.ElementAtOrDefault(scenarioIndex);
            if (pathway == null) pathway = pathways.ElementAtOrDefault(0);

            return pathway;
        }
    }
}
