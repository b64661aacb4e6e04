/*
 * Flattens a dialog line and its character's portrait settings into one object the dialog UI can
 * bind to.
 */
using Game;
using Ixtarex.Aspects;

namespace UserInterface.Bridges.Mission.VO
{
    public class DialogVO : VariableObject
    {
		public DialogVO( DialogComponent.Dialog dialog )
		{
			// Because of the numeric cast, PortraitAlign values must line up with DialogAlign's.
			// CharacterObj must be set, since it is read without a check.
			Align = (DialogAlign)dialog.PortraitAlign;
			ContentLocId = dialog.DescStringID;
			AssetPath = dialog.CharacterObj.ImagePath;
			AssetType = dialog.CharacterObj.AssetType;
			TitleLocId = dialog.CharacterObj.NameStringID;
			PositionX = dialog.CharacterObj.PositionX;
			PositionY = dialog.CharacterObj.PositionY;
			RotationY = dialog.CharacterObj.RotationY;
			Scale = dialog.CharacterObj.Scale;
		}

		/// <summary>
		/// ID and IsBoss are not set by the constructor and stay at their defaults until assigned.
		/// </summary>
		public string ID { get; set; }
		
        public DialogAlign Align { get; set; }
		public string AssetPath { get; set; }
		public string TitleLocId { get; set; }
		public string AssetType { get; set; }
		public string ContentLocId { get; set; }
		public float PositionX { get; set; }
		public float PositionY { get; set; }
		public float RotationY { get; set; }
		public float Scale { get; set; }

		public bool IsBoss { get; set; }
    }
}
