/*
 * Holds one node of the adventure map: its mission reference, position and Bezier control point,
 * node number, images, color, and the string IDs for its name and description. The constructor
 * copies each value from AdventureMapNodeData and turns every raw asset into an
 * AdventureMapNodeAssetVO.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    public class AdventureMapNodeVO : VariableObject
    {
        public string Mission { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public int NodeNum { get; set; }
        public string NodeOnImg { get; set; }
        public string NodeOffImg { get; set; }
        public string NodeUpperImg { get; set; }
        public string NodeColor { get; set; }
        public string MissionImg { get; set; }
        public string NodeNameStrID { get; set; }
        public string NodeDescStrID { get; set; }
        
        /// <summary>
        /// Starts empty so the constructor can append to it, and it stays empty when the data lists
        /// no assets.
        /// </summary>
        public List<AdventureMapNodeAssetVO> NodeAssets { get; set; } = new List<AdventureMapNodeAssetVO>();

        public AdventureMapNodeVO(AdventureMapNodeData rawData)
        {
            Mission      = rawData.Mission;
            X            = rawData.X;
            Y            = rawData.Y;
            BezierX      = rawData.BezierX;
            BezierY      = rawData.BezierY;
            NodeOnImg    = rawData.NodeOnImg;
            NodeOffImg   = rawData.NodeOffImg;
            NodeUpperImg = rawData.NodeUpperImg;
            NodeColor    = rawData.NodeColor;
            NodeNameStrID = rawData.NodeNameStrID;
            NodeDescStrID = rawData.NodeDescStrID;
            MissionImg   = rawData.MissionImg;
            NodeNum      = rawData.NodeNum;
            // Assets keep the order of rawData.NodeAssets; that list must not be null, because
            // ForEach is called on it directly.
            rawData.NodeAssets.ForEach(x => NodeAssets.Add(new AdventureMapNodeAssetVO(x)));
        }
    }
}
