/*
 * Turns tutorial definition data into view objects. TutorialVO copies a tutorial's identity, icon,
 * text and next and failure ids, and starts with an empty step list;
 * TutorialBridge.CreateTutorialVO then adds one StepVO per definition entry and sets each step's
 * index and tutorial id. StepVO fills different properties depending on the runtime type of its
 * data: UI commands, HUD commands, sequence blocks or game commands. Passing null to either
 * constructor leaves the copied properties at their defaults.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Controls;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Tutorial.VO
{
	public class TutorialVO : VariableObject
	{
		public string					Id                   		{ get; set; }
		public bool						IsSideStep					{ get; set; }
		public string					DebugName 					{ get; set; }
		public string					TutorialDefName				{ get; set; }
		public string					Icon 						{ get; set; }
		public string					Description 				{ get; set; }
		public string					FailureId					{ get; set; }
		public string					NextId						{ get; set; }
		public List<StepVO>				Steps						{ get; set; }
		public int                      TrackingId                  { get; set; }

		/// <summary>
		/// Create tutorial VO.
		/// </summary>
		/// <param name="data">Tutorial data.</param>
		public TutorialVO(TutorialData data = null)
		{
			// With null data, such as the not-found result of TutorialBridge.GetTutorialById,
			// every string property stays null.
			if (null != data)
			{
				Id					= data.Id;
				DebugName			= data.DebugName;
				TutorialDefName		= data.TutorialDefName;
				NextId				= data.NextId;
				FailureId			= data.FailureId;
				Icon				= data.Icon;
				Description			= data.Description;
			}

			// Steps is created on every path, so callers can add to it without a null check.
			Steps = new List<StepVO>();
		}
	}

	public class StepVO : VariableObject
	{
		public bool						IsHUDStep					{ get; set; }
		public bool						IsUICmd						{ get; set; }
		public int                      StepIndex                   { get; set; }
		public string					TutorialID					{ get; set; }
		public string					TargetID					{ get; set; }
		public int						ListTargetIndex				{ get; set; }
		public bool						AllowInteractions			{ get; set; }
		public float					Duration					{ get; set; }
		public bool						HighlightTarget				{ get; set; }
		public string					TextStrId					{ get; set; }
		public string					RawTextPosition				{ get; set; }
		public string[]					TextPosition				{ get; set; }
		public string					ExitType					{ get; set; }
		public object					ExitParam					{ get; set; }
		public string					Command						{ get; set; }
		public string[]                 CommandArgs                 { get; set; }
		public CommandDelegate			GameCommandMethod			{ get; set; }
		public string[]					HiddenTargetIds				{ get; set; }
		public int 						TrackingId					{ get; set; }
		public List<RewardVO>			Rewards						{ get; set; }
		public string					HintImage					{ get; set; }
		public string[]					HintPosition				{ get; set; }

		public delegate void CommandDelegate(PlayerProfileComponent profile, System.Action<GameCmdResponse> callback);

		/// <summary>
		/// Create step VO.
		/// </summary>
		/// <param name="data">Tutorial step data.</param>
		public StepVO(TutorialDefData data = null)
		{
			// Null data leaves every property at its default, including a null Rewards list.
			if (null == data)
			{
				return;
			}

			// HUDCmd is tested only inside this branch, so HUD fields are read only from data that
			// is also a UICmd.
			if (data is UICmd)
			{
				IsUICmd					= true;
				IsHUDStep				= false;


				UICmd uiCmd			= data as UICmd;
				TargetID			= uiCmd.TargetId;
				ListTargetIndex		= uiCmd.ListTargetIndex;
				AllowInteractions	= uiCmd.AllowInteractions;
				Duration			= uiCmd.Duration;
				HighlightTarget		= uiCmd.HighlightTarget;

				if (!string.IsNullOrEmpty(uiCmd.StringId))
				{
					// A StringId of "intro" becomes the key "tutorial.intro"; a null or empty id
					// gives an empty string rather than a bare prefix.
					TextStrId			= "tutorial." + uiCmd.StringId;
				}
				else
				{
					TextStrId			= "";
				}

				RawTextPosition		= uiCmd.TextPosition;
				// A position of "Top,Left" splits into two entries; a null raw position leaves
				// TextPosition null instead of throwing.
				TextPosition		= RawTextPosition?.Split(',');
				ExitType			= uiCmd.ExitType;
				ExitParam			= uiCmd.ExitParam;


				if (data is HUDCmd)
				{
					IsHUDStep		= true;
					HUDCmd hudCmd	= data as HUDCmd;
					// The display mode is turned into the list of HUD button ids to hide through
					// the table below.
					HiddenTargetIds	= DebugGetHiddenIds(hudCmd.HUDDisplayMode);
					HintImage		= hudCmd.HintImage;
					HintPosition	= hudCmd.HintPosition?.Split(',');
				}

				// Only UI command steps get a Rewards list. TutorialBridge.CreateStepVO fills it
				// from the command's reward table, and every other step type leaves it null.
				Rewards				= new List<RewardVO>();

			}
			else if (data is SequenceBlock)
			{
				// Sequence blocks copy nothing, so IsUICmd and IsHUDStep both stay false.
				return;
			}
			else if (data is GameCmd)
			{
				IsHUDStep			= false;

				GameCmd gameCmd		= data as GameCmd;
				Command				= gameCmd.Cmd;
				CommandArgs			= gameCmd.Args;
				// The command's Execute method is stored as a delegate, to be called later with a
				// player profile and a response callback.
				GameCommandMethod	= gameCmd.Execute;
			}
		}

		/// <summary>
		/// An unknown or null display mode falls to the default case and hides nothing.
		/// </summary>
		private string[] DebugGetHiddenIds(string hudDisplayMode)
		{
			switch (hudDisplayMode)
			{
			case "Move":
				return new string[] { "hud_btn_attack", "hud_btn_skill1", "hud_btn_skill2", "hud_btn_skill3", "hud_btn_autoMode", "hud_btn_slow", "hud_btn_pause", "hud_btn_tactical", "hud_btn_chat", "hud_btn_potion" };
			case "Attack":
				return new string[] { "hud_btn_move", "hud_btn_skill1", "hud_btn_skill2", "hud_btn_skill3", "hud_btn_autoMode", "hud_btn_slow", "hud_btn_pause", "hud_btn_tactical", "hud_btn_chat", "hud_btn_potion" };
			case "SkillTap":
				return new string[] { "hud_btn_move", "hud_btn_attack", "hud_btn_skill2", "hud_btn_skill3", "hud_btn_autoMode", "hud_btn_slow", "hud_btn_pause", "hud_btn_tactical", "hud_btn_chat", "hud_btn_potion" };
			case "SkillTarget":
				return new string[] { "hud_btn_move", "hud_btn_attack", "hud_btn_skill2", "hud_btn_skill3", "hud_btn_autoMode", "hud_btn_pause", "hud_btn_tactical", "hud_btn_chat", "hud_btn_potion" };
			case "SkillTargetC":
				return new string[] { "hud_btn_move", "hud_btn_attack", "hud_btn_skill1", "hud_btn_skill3", "hud_btn_autoMode", "hud_btn_slow", "hud_btn_pause", "hud_btn_tactical", "hud_btn_chat", "hud_btn_potion" };
			// AllControls leaves movement, attack, skills, pause, chat and potion visible and
			// hides only three buttons.
			case "AllControls":
				return new string[] { "hud_btn_autoMode", "hud_btn_slow", "hud_btn_tactical" };
			case "Automode":
				return new string[] { "hud_btn_tactical" };
			default:
				return new string[] { };
			}
		}
	}
}
