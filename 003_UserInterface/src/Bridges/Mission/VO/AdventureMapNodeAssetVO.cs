/*
 * Copies the settings of one decoration attached to an adventure map node from
 * AdventureMapNodeAssetData into settable properties: graphic, category, trigger condition,
 * difficulty, position offset, scale, X and Y rotation, asset path, whether it sits on the icon,
 * and whether its animation loops. All values come from the constructor's data, which must not be
 * null because every field is read from it.
 */
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    public class AdventureMapNodeAssetVO : VariableObject
    {
        public AdventureMapNodeAssetData.NodeAssetGraphic GraphicType { get; set; }
        public AdventureMapNodeAssetData.NodeAssetCategory AssetType { get; set; }
        public AdventureMapNodeAssetData.NodeAssetTrigger TriggerCondition { get; set; }
        public Difficulty DifficultyType { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public float Scale { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public string AssetPath { get; set; }
        public bool IsOnIcon { get; set; }
        public bool AnimationLoop { get; set; }

        public AdventureMapNodeAssetVO(AdventureMapNodeAssetData rawData)
        {
            GraphicType       = rawData.GraphicType;
            AssetType         = rawData.AssetType;
            // The data's ConditionType is exposed here under the name TriggerCondition.
            TriggerCondition  = rawData.ConditionType;
            DifficultyType    = rawData.DifficultyType;
            OffsetX           = rawData.OffsetX;
            OffsetY           = rawData.OffsetY;
            Scale             = rawData.Scale;
            RotationX         = rawData.RotationX;
            RotationY         = rawData.RotationY;
            AssetPath         = rawData.AssetPath;
            IsOnIcon          = rawData.IsOnIcon;
            AnimationLoop     = rawData.AnimationLoop;
        }
    }
}
