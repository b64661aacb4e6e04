/*
 * Copies one scenario's adventure map layout from AdventureMapData into a UI-facing object. It
 * takes the path and ads offsets, the image names and the string ids, and wraps the node list
 * one-to-one in AdventureMapNodeVO.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    public class AdventureMapVO : VariableObject
    {
        public string Scenario { get; set; }
        public List<AdventureMapNodeVO> MapNodes { get; set; }
        
        public float PathOffsetX { get; set; }
        public float PathOffsetY { get; set; }
        
        public string PathOnImg { get; set; }
        public string PathOffImg { get; set; }
        
        public string BackgroundImg { get; set; }        
        
        public string ScenarioStrID { get; set; }
        
        public float AdsOffsetX { get; set; }
        public float AdsOffsetY { get; set; }
        public string AdsCharacter { get; set; }
        
        public string AdsTitleStrID { get; set; }
        public string AdsSubTitleStrID { get; set; }
        
        /// <summary>
        /// rawData and its MapNodes list must be non-null, because both are dereferenced directly.
        /// </summary>
        public AdventureMapVO(AdventureMapData rawData)
        {
            Scenario = rawData.Scenario;
            // A fresh list is built, so the VO's nodes are held apart from the data's list. Node
            // order follows the data's order.
            MapNodes = new List<AdventureMapNodeVO>();
            rawData.MapNodes.ForEach(x => MapNodes.Add(new AdventureMapNodeVO(x)));
            PathOffsetX = rawData.PathOffsetX;
            PathOffsetY = rawData.PathOffsetY;
            PathOnImg = rawData.PathOnImg;
            PathOffImg = rawData.PathOffImg;
            BackgroundImg = rawData.BackgroundImg;
            ScenarioStrID = rawData.ScenarioStrID;
            AdsOffsetX = rawData.AdsOffsetX;
            AdsOffsetY = rawData.AdsOffsetY;
            AdsCharacter = rawData.AdsCharacter;
            AdsTitleStrID = rawData.AdsTitleStrID;
            AdsSubTitleStrID = rawData.AdsSubTitleStrID;
        }
    }
}
