/*
 * Runs the multiplayer mode picker with three slabs: arena, MOBA and guild war. Init builds the
 * buttons, fetches bridges and registers a tutorial target, which Destroy releases. Touch and
 * arena-state handlers are attached only while the menu has focus. OnFocusIn refreshes arena
 * state, button data and season countdowns, then starts a repeating tween. OnFocusOut kills that
 * tween and puts every button to sleep. Each touch handler checks IsUnlocked before it acts.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA
{
	public class MobaModeSelection : MenuBase
	{
		private GameplayBridge _gameplayBridge;
		private MobaBridge _mobaBridge;
		/// <summary>
		/// Holds the tick tween while the menu has focus and is null otherwise. OnFocusIn and
		/// OnTick test it so they don't create a second tween.
		/// </summary>
		private TweenLite tween_tick;
		private GameModeButton btn_arena;
		private GameModeButton btn_moba;
		private GameModeButton btn_guildWar;

		public MobaModeSelection() : base()
		{
			Name = "menu_mobaModeSelection";
			TitleStrId = "menu.multiplayer_title";
			Mockup = "dh6_moba_main.png";
			Energies = new List<string> { "EnergyPVP" };
			ViewId = "menu_mobaModeSelection";
		}

		protected override void Init()
		{
			base.Init();
			btn_guildWar = new GameModeButton(UserInterface.Assets.menuSlabs.multi_guildwars, false);
			btn_guildWar.Name = "btn_guildWar";
			btn_guildWar.X = 1354;
			btn_guildWar.Y = 146;
			btn_guildWar.LabelID = "menu.multiplayer_mode_guildWar_title";
			btn_guildWar.GameModes = new LevelType[] { LevelType.TW_SIEGE_MEDIUM };
			AddChild(btn_guildWar);
			btn_moba = new GameModeButton(UserInterface.Assets.menuSlabs.multi_moba, true);
			// The MOBA button is named btn_deathmatch, which fits the DeathMatch mode it sets on
			// the bridge when touched.
			btn_moba.Name = "btn_deathmatch";
			btn_moba.X = 731;
			btn_moba.Y = 146;
			btn_moba.LabelID = "menu.multiplayer_mode_5vs5_title";
			btn_moba.GameModes = new LevelType[] { LevelType.MOBA };
			AddChild(btn_moba);
			btn_arena = new GameModeButton(UserInterface.Assets.menuSlabs.multi_arena, true);
			btn_arena.Name = "btn_arena";
			btn_arena.X = 110;
			btn_arena.Y = 146;
			btn_arena.LabelID = "menu.multiplayer_mode_1vs1_title";
			// The arena slab is the bridge's PVP mode, and its season timer is read for that
			// mode.
			btn_arena.GameModes = new LevelType[] { LevelType.PVP };
			AddChild(btn_arena);
			// _gameplayBridge is cached for RefreshOnlineGameModesDisplay, while the handlers
			// fetch bridges from Root on each call.
			_mobaBridge = Root.GetBridge<MobaBridge>();
			_gameplayBridge = Root.GetBridge<GameplayBridge>();
			// Destroy unregisters the same key, so the two strings must stay identical.
			TutorialBridgeRef.RegisterTarget("mobamodes_btn_arena", btn_arena, 0, 0, null);
		}

		protected override void Destroy()
		{
			TutorialBridgeRef.UnregisterTarget("mobamodes_btn_arena");
			_gameplayBridge = null;
			_mobaBridge = null;
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_arena.TouchEnd += ArenaTouchEndHandler;
			btn_moba.TouchEnd += MobaTouchEndHandler;
			btn_guildWar.TouchEnd += GuildWarTouchEndHandler;
			// Arena updates are heard only while this menu has focus. Updates missed while another
			// menu is on top are caught by the refresh in OnFocusIn.
			Root.GetBridge<AsyncPVPBridge>().ArenaStateUpdate += ArenaStateUpdateHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_arena.TouchEnd -= ArenaTouchEndHandler;
			btn_moba.TouchEnd -= MobaTouchEndHandler;
			btn_guildWar.TouchEnd -= GuildWarTouchEndHandler;
			Root.GetBridge<AsyncPVPBridge>().ArenaStateUpdate -= ArenaStateUpdateHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Refresh before updating the graphics
			Root.GetBridge<AsyncPVPBridge>().RefreshArenaState();
			btn_arena.RefreshData();
			btn_moba.RefreshData();
			btn_guildWar.RefreshData();

			// A timer with zero or fewer milliseconds leaves the button's countdown as it was, so
			// it is neither hidden nor reset.
			Ixtarex.Engine.Time time = Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(Game.LevelType.MOBA);
			if (time.Milliseconds > 0)
			{
				btn_moba.AssetTimer.Timer = time;
				btn_moba.AssetTimer.ResumeTimer();
				btn_moba.AssetTimer.Visible = true;
			}
			time = Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(Game.LevelType.PVP);
			if (time.Milliseconds > 0)
			{
				btn_arena.AssetTimer.Timer = time;
				btn_arena.AssetTimer.ResumeTimer();
				btn_arena.AssetTimer.Visible = true;
			}

			if (tween_tick == null)
			{
				// Created once per focus. OnFocusOut kills it and clears the field so the next
				// focus builds a fresh one.
				tween_tick = TweenLite.To(this, 1000, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, OnTick, null, null));
			}
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
			if (tween_tick != null)
			{
				tween_tick.Kill();
				tween_tick = null;
			}
			btn_arena.SetAsleep();
			btn_moba.SetAsleep();
			btn_guildWar.SetAsleep();
		}

		private void OnTick(ITween tween, object param)
		{
			// The tween is rebuilt here only when the field is null. While it is set, this
			// callback does nothing.
			if (tween_tick == null)
			{
				tween_tick = TweenLite.To(this, 1000, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, OnTick, null, null));
			}
		}

		private void ArenaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Touches on a locked slab are ignored and give no feedback.
			if (!btn_arena.IsUnlocked)
			{
				return;
			}
			MenuStack.Push(typeof(Arena.Arena), null);
		}

		private void ArenaStatusCheckCallback(Game.PlayerProfileComponent.EventStatusResponse obj)
		{
			// The throbber transaction is ended first so it closes on every outcome.
			Root.GetControl<Throbber>().TransactionEnd("ArenaStatusCheck");
			// Timeout and error each show an alert and stop. Only a started event opens the arena;
			// any other status refreshes the button instead.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null);
				return;
			}
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.UnknownAlert(false);
				return;
			}
			if (obj.EventStatus == Game.PlayerProfileComponent.EventStatus.EVENT_START)
			{
				MenuStack.Push(typeof(Arena.Arena), null);
				return;
			}
			btn_arena.RefreshData();
		}

		private void MobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!btn_moba.IsUnlocked)
			{
				return;
			}
			// Counts inventory champions that match this filter. A count of zero or less shows the
			// not-enough-champions alert instead of opening the lobby.
			int inventoryChampionsCount = Root.GetBridge<InventoryBridge>().GetChampionInventoryCount(new ChampionFilter(-1, -1, null, true, true, null, true, -1, null, null, null, null));
			if (inventoryChampionsCount > 0)
			{
				// The mode is set before the push, so the bridge already holds DeathMatch once the
				// lobby is on the stack.
				Root.GetBridge<MobaBridge>().Mode = MobaModes.DeathMatch;
				MenuStack.Push(typeof(MobaLobby), null);
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_not_enough_moba_champions_body", "menu.error_not_enough_moba_champions_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
			}
		}

		private void GuildWarTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ArenaStateUpdateHandler(object sender, ArenaEventArgs args)
		{
			btn_arena.RefreshData();
		}

		private void RefreshOnlineGameModesDisplay()
		{
			// Countdowns are measured against the profile's server time, not the device clock.
			System.DateTime now = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
			string formattedTime;
			// When unlocked, the MOBA slab gets a red dot if the mode is unlockable, plus a
			// closes-in time up to the active event's end. When locked, it gets an opens-in time
			// up to the next event's start. For example, an end date 90 seconds after now formats
			// 90000 milliseconds.
			if (btn_moba.IsUnlocked)
			{
				btn_moba.ShowRedDot = _gameplayBridge.IsModeUnlockable(Game.LevelType.MOBA);
				formattedTime = TextUtilities.FormatTime((_gameplayBridge.GetActiveMobaEventEndDate() - now).TotalMilliseconds);
				formattedTime = LocalizationManager.ParseStringID("menu.multiplayer_closes_in", formattedTime);
			}
			else
			{
				formattedTime = TextUtilities.FormatTime((_gameplayBridge.GetNextMobaEventStartDate() - now).TotalMilliseconds);
				formattedTime = LocalizationManager.ParseStringID("menu.multiplayer_opens_in", formattedTime);
			}
		}
	}
}
