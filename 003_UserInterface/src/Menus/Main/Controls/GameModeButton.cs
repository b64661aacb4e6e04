/*
 * A menu button for one or more game modes that shows one of two faces. The available face has up
 * to two reward images, a timer and a news icon. The unavailable face is a dark overlay with
 * either a lock icon and message or a maintenance countdown. RefreshData gets unlock,
 * availability, red-dot, reward and locked-text data from the GameplayBridge for the modes in
 * GameModes, treats the first as the main mode, and then calls RefreshDisplay to set what is
 * visible. The list and timer handlers are attached only while the button is on stage, so a
 * finished countdown triggers RefreshData again when UseTimer is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;

using Ixtarex.Aspects;

using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Config;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;



namespace UserInterface.Menus.Main.Controls
{
	public class GameModeButton : RedDotVFXButton, IFastAccess
    {
        #region FIELDS
		[FastAccess(Token = 1)]
		protected Sprite				mc_unavailable;
		[FastAccess(Token = 2)]
		protected BitmapBase			mc_lockedIcon;
		[FastAccess(Token = 3)]
		protected TextBase				tf_locked;
		[FastAccess(Token = 4)]
		protected TextBase				tf_timerUnavailableLabel;
		[FastAccess(Token = 5)]
		protected TimerText				mc_timerAvailable;
		[FastAccess(Token = 6)]
		protected TimerText				mc_timerUnavailable;
		[FastAccess(Token = 7)]
		protected Sprite				mc_available;
		[FastAccess(Token = 8)]
		protected ListBase				list_rewards;
        #endregion
        #region PROPERTIES
		[FastAccess(Token = 9)]
		public LevelType MainMode
		{
			get
			{
				// Falls back to the LevelType with value 0 when GameModes is null; an empty array
				// also yields the default through ElementAtOrDefault.
				return GameModes?.ElementAtOrDefault(0) ?? 0;
			}
		}
		
		public LevelType[]				GameModes { get; set; }
		
		[FastAccess(Token = 10)]
		public bool						IsUnlocked { get; set; }
		
		[FastAccess(Token = 11)]
		public bool						IsAvailable { get; set; }
		
		[FastAccess(Token = 12)]
		public List<string>				Rewards { get; private set; }
		
		[FastAccess(Token = 13)]
		public string					LockedStringID
		{
			// Holds no value of its own: it reads and writes tf_locked's string ID, so it depends
			// on the constructor having created tf_locked.
			get { return tf_locked.StringID; }
			set { tf_locked.StringID = value; }
		}
		
		[FastAccess(Token = 14)]
		public bool						UseTimer { get; set; }
		
		[FastAccess(Token = 15)]
		public TimerText				AssetTimer
		{
			get { return mc_timerAvailable; }
			set { mc_timerAvailable = value; }
		}
        #endregion



		#region CONSTRUCTOR

		public GameModeButton(string backgroundPath, bool useTimer = true) : base(backgroundPath)
		{
			Textfield.X				= 50;
			Textfield.Y				= 885;
			Textfield.Width			= 490;
			Textfield.FontName		= Assets.commonFonts.BebasNeue;
			Textfield.FontSize		= 80;
			Textfield.TextColor		= 0xEAECF6;
			// The glow colour is 0x4563B0 with an alpha of 153 added, about 60 percent opaque.
			Textfield.Filters		= new Filter[] { new GlowFilter(Color32.FromARGB(TextColors.AddAlphaToUint(0x4563B0, 153)), 36, 28, 3) };
			UseTimer				= useTimer;

			mc_available			= new Sprite() { Name = "mc_available" };
			mc_content.AddChild(mc_available);

			list_rewards			= new ListBase()
			{
				Name				= "list_rewards",
				X					= 17,
				Y					= 16,
				CreateItemFunction	= RewardsItemCreationHandler
			};
			mc_available.AddChild(list_rewards);
			{
				mc_timerAvailable		= new TimerText()
				{
					Name				= "mc_timerAvailable",
					X					= 60,
					Y					= 760
				};
				// The width leaves equal margins on both sides: the background width minus twice
				// X. For example, a 600-wide background gives 600 - 120 = 480.
				mc_timerAvailable.Textfield.Width		= mc_background.Width - mc_timerAvailable.X * 2;
				mc_timerAvailable.Textfield.FontName	= Assets.commonFonts.BebasNeue;
				mc_timerAvailable.Textfield.FontSize	= 50;
				mc_timerAvailable.Textfield.TextColor	= 0xFFBE4E;
				mc_timerAvailable.IsRewinding			= true;
				mc_timerAvailable.Visible				= false;
				mc_available.AddChild(mc_timerAvailable);

				BitmapBase mc_listBackground = new BitmapBase(Assets.menuSlabs.frame_rewards)
				{
					Name				= "mc_background"
				};
				// Index 0 and then index 1 place the frame and separator below any children added
				// to the list later, in draw order.
				list_rewards.AddChildAt(mc_listBackground, 0);

				BitmapBase mc_listSeparator = new BitmapBase(Assets.menuSlabs.frame_rewards_separator)
				{
					Name				= "mc_separator",
					X					= 26,
					Y					= 140
				};
				list_rewards.AddChildAt(mc_listSeparator, 1);

				mc_newsIcon.X			= 570;
				mc_newsIcon.Y			= 20;
				mc_newsIcon.ScaleX		= 1.5f;
				mc_newsIcon.ScaleY		= 1.5f;
				mc_available.AddChild(mc_newsIcon);
			}

			mc_unavailable = new Sprite() { Name = "mc_unavailable", Visible = false };
			AddChild(mc_unavailable);
			{
				// The rectangle covers mc_background's bounds measured in this button's own
				// coordinate space.
				Sprite mc_flashOverlay = Draw.DrawRectangle(mc_background.GetBounds(this), 0x12142B, null);
				mc_flashOverlay.Name = "mc_overlay";
				mc_flashOverlay.Alpha = 0.65f;
				mc_unavailable.AddChild(mc_flashOverlay);

				tf_locked				= new TextBase()
				{
					Name				= "tf_locked",
					X					= 60,
					Y					= 522,
					FontName			= Assets.commonFonts.Roboto,
					FontSize			= 35,
					TextColor			= 0xEE9E37,
					AntiSpillType		= Ixtarex.Engine.UI.Flash.Text.AntiSpillType.Gray,
					Multiline			= true
				};
				tf_locked.Width			= mc_background.Width - tf_locked.X * 2;
				mc_unavailable.AddChild(tf_locked);
				{
					mc_lockedIcon		= new BitmapBase(Assets.menuSlabs.icon_locked)
					{
						Name				= "mc_lockedIcon",
						X					= 294,
						Y					= 420f,
					};
					mc_lockedIcon.Center();
					mc_unavailable.AddChild(mc_lockedIcon);

					mc_timerUnavailable		= new TimerText()
					{
						Name				= "mc_timerUnavailable",
						X					= 60,
						Y					= 520
					};
					mc_timerUnavailable.Textfield.Width		= mc_background.Width - mc_timerUnavailable.X * 2;
					mc_timerUnavailable.Textfield.FontName	= Assets.commonFonts.BebasNeue;
					mc_timerUnavailable.Textfield.FontSize	= 80;
					mc_timerUnavailable.Textfield.TextColor	= 0xFFBE4E;
					mc_timerUnavailable.IsRewinding			= true;
					mc_unavailable.AddChild(mc_timerUnavailable);

					tf_timerUnavailableLabel				= new TextBase()
					{
						Name				= "tf_timerUnavailableLabel",
						X					= 60,
						Y					= 460
					};
					tf_timerUnavailableLabel.Width			= mc_background.Width - tf_timerUnavailableLabel.X * 2;
					tf_timerUnavailableLabel.FontName		= Assets.commonFonts.Roboto;
					tf_timerUnavailableLabel.FontSize		= 50;
					tf_timerUnavailableLabel.TextColor		= 0xEAECF6;
					tf_timerUnavailableLabel.StringID		= "menu.error_arena_closed_maintenance_title";
					mc_unavailable.AddChild(tf_timerUnavailableLabel);
				}
			}

			PressAnimationScale = 0.95f;
			SfxTouchEnd			= SoundLabels.SFX_SELECT_MODE;

			AddedToStage	+= AddedToStageHandler;
			RemovedFromStage+= RemovedFromStageHandler;
		}


		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// Attached here and detached in RemovedFromStageHandler, so an off-stage button
			// neither fills list items nor refreshes when its countdown ends.
			list_rewards.ItemData					+= RewardsItemDataHandler;
			mc_timerUnavailable.TimerComplete		+= TimerCompleteHandler;
		}


		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			list_rewards.ItemData					-= RewardsItemDataHandler;
			mc_timerUnavailable.TimerComplete		-= TimerCompleteHandler;
		}


		/// <summary>
		/// Drops the VFX and hides the red dot; the next RefreshData recomputes ShowRedDot from the
		/// bridge.
		/// </summary>
		public void SetAsleep()
		{
			ReleaseVFX();
			ShowRedDot = false;
		}


		private DisplayObject RewardsItemCreationHandler(int itemIndex, object[] args)
		{
			// Items are stacked 138 pixels apart starting at y 18, so item 0 sits at 18 and item 1
			// at 156.
			ImageLoaderBase item = new ImageLoaderBase(100, 100)
			{
				Name		= "item_"+itemIndex,
				X			= 6,
				Y			= 18 + itemIndex * 138
			};
			item.BasePath	= item.BasePath + "../";
			return item;
		}


		/// <summary>
		/// Fills each list slot with the reward path at the same index; past the end of Rewards,
		/// ElementAtOrDefault gives null.
		/// </summary>
		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as ImageLoaderBase).ImagePath =  Rewards.ElementAtOrDefault(e.ItemIndex);
		}


		private void TimerCompleteHandler(object sender, object param)
		{
			if (UseTimer)
			{
				RefreshData();
			}
		}
        #endregion




		[FastAccess]
		public void RefreshData(LevelType[] gamemodes = null)
		{
			// Passing null keeps the current GameModes, which is how the timer and unlock paths
			// refresh.
			if (gamemodes != null) GameModes = gamemodes;
			
			// With no modes, or no Root to reach the bridge, the button shows as locked with the
			// coming-soon text and no rewards.
			if (GameModes == null || GameModes.Length < 1 || Root == null)
			{
				IsUnlocked		= false;
				IsAvailable		= false;
				Rewards			= new List<string>();
				LockedStringID	= "menu.common_coming_soon";
				RefreshDisplay();
				return;
			}

			GameplayBridge gpb	= Root.GetBridge<GameplayBridge>();

			int redDots	= 0;
			IsUnlocked				= false;
			IsAvailable				= false;
			// The flags are ORed across modes, so the button is unlocked or available if any one
			// mode is. Red dots are summed; for example, counts 0 and 2 give 2, and the dot shows.
			for (int i = 0; i < GameModes.Length; i++)
			{
				if (gpb.IsModeUnlocked(GameModes[i]))
				{
					IsUnlocked = true;
				}
				if (gpb.IsModeAvailable(GameModes[i]))
				{
					IsAvailable = true;
				}
				redDots				+= gpb.GetGameModeRedDots(GameModes[i]);
			}
			
			ShowRedDot				= redDots > 0;
			// Rewards and the locked text come only from MainMode, the first entry.
			Rewards					= gpb.GetGameModeRewards(MainMode);
			LockedStringID			= gpb.GetModeUnlockStringID(MainMode);

			// A locked but unlockable main mode is marked available at once and an unlock request
			// is sent; UnlockModeCallback refreshes again on success.
			if (!IsUnlocked && gpb.IsModeUnlockable(MainMode))
			{
				IsAvailable										= true;
				gpb.UnlockMode(MainMode,	UnlockModeCallback);
			}
			if (!IsAvailable)
			{
				// The countdown is fetched only when nothing is available. Otherwise the timer
				// keeps its old value, which RefreshDisplay ignores because showTimer requires
				// !IsAvailable.
				mc_timerUnavailable.Timer							= gpb.GetModeUnavailableTimer(MainMode);
			}
			
			RefreshDisplay();
		}


		[FastAccess]
		public void RefreshDisplay()
		{
			// The countdown replaces the lock icon and text only for an unlocked, unavailable mode
			// with time left. For example, unlocked and unavailable with 0 ms left still shows the
			// lock message.
			bool showTimer		= !IsAvailable && IsUnlocked && mc_timerUnavailable.Timer.Milliseconds > 0;
			
			// Input is enabled only when the mode is both unlocked and available, and exactly one
			// of the two faces is visible at a time.
			MouseEnabled		= IsUnlocked && IsAvailable;
			mc_available.Visible	= IsUnlocked && IsAvailable;
			mc_unavailable.Visible	= !IsUnlocked || !IsAvailable;
			
			tf_locked.Visible				= !showTimer;
			mc_lockedIcon.Visible			= !showTimer;
			tf_timerUnavailableLabel.Visible= showTimer;
			mc_timerUnavailable.Visible		= showTimer;
			
			// Caps the shown rewards at two, so three rewards give 2 items; with none, the list is
			// hidden.
			list_rewards.ItemCount			= Rewards.Count > 2 ? 2 : Rewards.Count;
			list_rewards.Visible			= list_rewards.ItemCount > 0;
		}


		private void UnlockModeCallback(UserInterfaceRequestResponse obj)
		{
			// On timeout or error, an alert is shown and the button is left as drawn, with
			// IsAvailable already set true by RefreshData.
			if(obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false);
				return;
			}
			else if(obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.UnknownAlert(false);
				return;
			}
			
			PlayUnlockAnimation();
		}


		/// <summary>
		/// Only re-runs RefreshData with the current modes, so the view picks up the newly unlocked
		/// state.
		/// </summary>
		private void PlayUnlockAnimation()
		{
			RefreshData();
		}
		protected static int ary(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => bpn(fastTokenKey, level);
	}
}
