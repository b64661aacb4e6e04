/*
 * Shows the pop-up that appears once a MOBA match has been found: a background, a countdown, a
 * ready counter, the player and opponent loadout lists, a ready button, a close button and two
 * developer-only team buttons, plus an intro animation with a VS badge and a burning VFX. Each
 * time the menu gains focus it resets both lists, sizes them from the bridge's game mode and,
 * while the bridge state lies in a fixed range, asks the shared MobaBridge for room info; the
 * reply fills the lists, the ready count and the timer. Buttons forward ready, cancel and debug
 * team requests to that bridge, and a cancel result pops the menu. Pop and Destroy return the VFX
 * instance to its pool and kill the VS tween. The IFastAccess members read and write each field by
 * an integer token and pass other levels and keys up to PopUpMenu.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.MOBA.VO;
using Ixtarex.Engine;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.MOBA
{
	public class MobaMatchmaking : UserInterface.Components.PopUpMenu, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Handle to the looping VS tween started when the intro finishes; kept so OnPop and
		/// Destroy can kill it.
		/// </summary>
		private UserInterface.Utilities.ITween tween_vs;
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_vs;
		private Ixtarex.Engine.UI.VFX.VFXPool cmp_vfxPool;
		private Ixtarex.Engine.UI.VFX.VFX vfx_burning;
		private UserInterface.Components.BitmapBase vfx_vs;
		/// <summary>
		/// Lazily built in arc, shared by all instances; maps a (type, field name) key to this
		/// class's field token.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		
		private UserInterface.Bridges.MOBA.MobaBridge _mobaBridge;
		/// <summary>
		/// Lobby countdown most recently read from the bridge in OnMobaRoomInfoHandler.
		/// </summary>
		private System.TimeSpan remainedTime;
		private UserInterface.Components.BitmapBase mc_background;
		private UserInterface.Components.BitmapBase mc_timerDecoLeft;
		private UserInterface.Components.BitmapBase mc_timerDecoRight;
		private UserInterface.Components.TextBase tf_title;
		private UserInterface.Components.TextBase tf_timer;
		private UserInterface.Components.TextBase tf_ready;
		private UserInterface.Components.TextBase tf_debug;
		private UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList list_team;
		private UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList list_opponent;
		private UserInterface.Controls.CommonButtons.SimpleButton btn_ready;
		private UserInterface.Controls.CommonButtons.SimpleButton btn_team1;
		private UserInterface.Controls.CommonButtons.SimpleButton btn_team2;
		private UserInterface.Controls.CommonButtons.SimpleButton btn_close;
		
		public MobaMatchmaking ()
		{
			this.Name = "menu_mobaMatchmaking";
			// Mockup image name for this layout; nothing else in this class reads it.
			this.Mockup = "dh6_multi_queue_02.png";
		}
		
		/// <summary>
		/// Builds every child once; all positions are relative to mc_content, which is centred on
		/// screen at the end of this method, so the background must be created first because later
		/// widths and positions derive from its size.
		/// </summary>
		protected override void Init ()
		{
			base.Init ();
			this.mc_background = new UserInterface.Components.BitmapBase (UserInterface.Assets.menuMoba.moba_queuePopup);
			this.mc_background.Name = "mc_background";
			this.mc_content.AddChild (this.mc_background);
			this.mc_timerDecoRight = new UserInterface.Components.BitmapBase (UserInterface.Assets.menuMoba.moba_queuePopup_timer);
			this.mc_timerDecoRight.Name = "mc_timerDecoRight";
			// Both timer decorations sit 50 px either side of the background's horizontal centre,
			// e.g. a 1800 px background puts them at X 950 and 850.
			this.mc_timerDecoRight.X = this.mc_background.Width * 0.5f + 50f;
			this.mc_timerDecoRight.Y = 191;
			this.mc_content.AddChild (this.mc_timerDecoRight);
			this.mc_timerDecoLeft = new UserInterface.Components.BitmapBase (UserInterface.Assets.menuMoba.moba_queuePopup_timer);
			this.mc_timerDecoLeft.Name = "mc_timerDecoLeft";
			this.mc_timerDecoLeft.X = this.mc_background.Width * 0.5f - 50f;
			this.mc_timerDecoLeft.Y = 191;
			// The left decoration reuses the right one's bitmap and is given its negated width
			// after X is set.
			this.mc_timerDecoLeft.Width = -this.mc_timerDecoLeft.Width;
			this.mc_content.AddChild (this.mc_timerDecoLeft);
			
			this.btn_ready = new UserInterface.Controls.CommonButtons.SimpleButton (UserInterface.Assets.commonButton.btn_large_orange, false, 0.74f);
			this.btn_ready.Name = "btn_ready";
			// Centres the ready button horizontally: half the background width minus half the
			// button's asset width.
			this.btn_ready.X = this.mc_background.Width * 0.5f - this.btn_ready.AssetBackground.Width * 0.5f;
			this.btn_ready.Y = 910;
			this.btn_ready.Textfield.Y = 64;
			this.btn_ready.LabelID = "menu.common_btn_ready";
			this.btn_ready.Textfield.Filters = UserInterface.Config.TextColors.BasicShadow;
			this.mc_content.AddChild (this.btn_ready);
			
			this.btn_team1 = new UserInterface.Controls.CommonButtons.SimpleButton (UserInterface.Assets.commonButton.btn_large_blue);
			this.btn_team1.Name = "btn_team1";
			this.btn_team1.ScaleX = 0.65f;
			this.btn_team1.ScaleY = 0.65f;
			// Team1 sits 5 px left of the ready button, using its own width after the 0.65 scale;
			// Team2 mirrors this 5 px to the right of the ready button's right edge.
			this.btn_team1.X = this.btn_ready.X - this.btn_team1.Width - 5;
			this.btn_team1.Y = 940;
			this.btn_team1.Textfield.Text = "Team1";
			this.btn_team1.Textfield.Filters = UserInterface.Config.TextColors.BasicShadow;
			this.mc_content.AddChild (this.btn_team1);
			
			this.btn_team2 = new UserInterface.Controls.CommonButtons.SimpleButton (UserInterface.Assets.commonButton.btn_large_blue);
			this.btn_team2.Name = "btn_team2";
			this.btn_team2.ScaleX = 0.65f;
			this.btn_team2.ScaleY = 0.65f;
			this.btn_team2.X = this.btn_ready.X + this.btn_ready.Width + 5;
			this.btn_team2.Y = 940;
			this.btn_team2.Textfield.Text = "Team2";
			this.btn_team2.Textfield.Filters = UserInterface.Config.TextColors.BasicShadow;
			this.mc_content.AddChild (this.btn_team2);

			this.list_opponent = new UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList ();
			this.list_opponent.Name = "list_opponent";
			this.list_opponent.X = 1405;
			this.list_opponent.Y = 650;
			this.list_opponent.Type = UserInterface.Controls.TeamLoadoutList.LoadoutTypes.NPCTeam;
			// Both loadout lists ignore input; the menu only displays them.
			this.list_opponent.MouseChildren = false;
			this.list_opponent.MouseEnabled = false;
			this.mc_content.AddChild (this.list_opponent);

			this.list_team = new UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList ();
			this.list_team.Name = "list_team";
			this.list_team.X = 500;
			this.list_team.Y = 650;
			this.list_team.Type = UserInterface.Controls.TeamLoadoutList.LoadoutTypes.PlayerTeam;
			this.list_team.MouseChildren = false;
			this.list_team.MouseEnabled = false;
			this.mc_content.AddChild (this.list_team);
			
			this.tf_timer = new UserInterface.Components.TextBase ();
			this.tf_timer.Name = "tf_timer";
			this.tf_timer.X = 0;
			this.tf_timer.Y = 250;
			this.tf_timer.Width = this.mc_background.Width;
			this.tf_timer.FontName = "BebasNeue";
			this.tf_timer.FontSize = 100;
			this.tf_timer.TextColor = 13295358;
			this.tf_timer.Filters = UserInterface.Config.TextColors.LightBlueShadowLarge;
			this.tf_timer.AntiSpillType = AntiSpillType.DUONG;
			this.mc_content.AddChild (this.tf_timer);
			
			this.tf_debug = new UserInterface.Components.TextBase ();
			this.tf_debug.Name = "tf_debug";
			this.tf_debug.X = 130;
			this.tf_debug.Y = 90;
			this.tf_debug.Width = 650;
			this.tf_debug.Height = 80;
			this.tf_debug.Align = TextFormatAlign.Left;
			// The debug line is shown only to developer profiles; OnMobaRoomInfoHandler likewise
			// writes room details only for developers.
			this.tf_debug.Visible = this.Root.Profile.IsDeveloper;
			this.mc_content.AddChild (this.tf_debug);
			
			this.tf_ready = new UserInterface.Components.TextBase ();
			this.tf_ready.Name = "tf_ready";
			this.tf_ready.X = 0;
			this.tf_ready.Y = 310;
			this.tf_ready.Width = this.mc_background.Width;
			this.tf_ready.FontName = "Roboto";
			this.tf_ready.FontSize = 35;
			this.tf_ready.TextColor = 10600446;
			this.tf_ready.AntiSpillType = AntiSpillType.DUONG;
			this.mc_content.AddChild (this.tf_ready);
			
			this.tf_title = new UserInterface.Components.TextBase ();
			this.tf_title.Name = "tf_title";
			this.tf_title.X = 0;
			this.tf_title.Y = 122;
			this.tf_title.Width = this.mc_background.Width;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 80;
			this.tf_title.TextColor = 15396086;
			this.tf_title.Filters = UserInterface.Config.TextColors.DeepBlueShadowLarge;
			this.mc_content.AddChild (this.tf_title);
			
			this.mc_vs = new Sprite ();
			this.mc_vs.Name = "mc_vs";
			this.mc_vs.X = 939;
			this.mc_vs.Y = 549;
			this.mc_vs.ScaleX = 0.63f;
			this.mc_vs.ScaleY = 0.63f;
			this.mc_vs.MouseChildren = false;
			this.mc_vs.MouseEnabled = false;
			// The VS badge is two stacked copies of the same icon: vs2 stays static, while vfx_vs
			// starts transparent and is the one animated after the intro.
			BitmapBase vs2 = new BitmapBase (UserInterface.Assets.menuTeamSelection.icon_vs);
			vs2.Center ();
			this.mc_vs.AddChild (vs2);

			this.vfx_vs = new BitmapBase (UserInterface.Assets.menuTeamSelection.icon_vs);
			this.vfx_vs.Center ();
			this.vfx_vs.Alpha = 0f;
			this.mc_vs.AddChild (this.vfx_vs);
			// Hidden until OnStartAniVSHandler runs when its tween starts, so the badge does not
			// flash at its final position before the zoom-in.
			this.mc_vs.Visible = false;
			this.mc_content.AddChild (this.mc_vs);
			
			// A pool of one instance is created, and its single VFX instance is taken immediately;
			// that instance must be released back to this pool in OnPop and Destroy.
			this.cmp_vfxPool = new VFXPool ("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae", 1, false);
			this.cmp_vfxPool.Name = "vfxPool";
			this.cmp_vfxPool.X = 905;
			this.cmp_vfxPool.Y = 570;
			this.cmp_vfxPool.Alpha = 0f;
			this.mc_content.AddChild (this.cmp_vfxPool);
			this.vfx_burning = this.cmp_vfxPool.GetInstance ();
			this.vfx_burning.UniformScale = 10f;
			this.vfx_burning.Loop = true;
			
			this.btn_close = new UserInterface.Controls.CommonButtons.SimpleButton (UserInterface.Assets.commonButton.button_close);
			this.btn_close.Name = "btn_close";
			this.btn_close.X = 1620;
			this.btn_close.Y = 78;
			this.mc_content.AddChild (this.btn_close);
			
			this.BlockerAlpha = 0.9f;
			this._mobaBridge = Root.GetBridge<MobaBridge>();
			// Centres the whole content on the master stage by subtracting half the background
			// size from the stage centre.
			this.mc_content.X = Global.Master.Center.X - this.mc_background.Width * 0.5f;
			this.mc_content.Y = Global.Master.Center.Y - this.mc_background.Height * 0.5f;
		}
		
		/// <summary>
		/// Releases the pooled VFX before dropping the pool reference, and kills the VS tween so it
		/// no longer animates this menu's bitmap; both steps are null-guarded because OnPop may
		/// already have cleared them.
		/// </summary>
		protected override void Destroy ()
		{
			base.Destroy ();
			this._mobaBridge = null;
			if (this.cmp_vfxPool != null) {
				this.cmp_vfxPool.ReleaseInstance (this.vfx_burning);
			}
			this.cmp_vfxPool = null;
			
			this.vfx_burning = null;
			if (this.tween_vs != null) {
				this.tween_vs.Kill ();
			}
			
			this.tween_vs = null;
		}
		
		/// <summary>
		/// Listeners are attached only while the menu has focus; each handler added here has a
		/// matching removal in UnregisterFocusedListeners, and both lists must stay in step.
		/// </summary>
		protected override void RegisterFocusedListeners ()
		{
			base.RegisterFocusedListeners ();
			this.btn_ready.TouchEnd += new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.ReadyTouchEndHandler);
			this.btn_close.TouchEnd += new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.CloseTouchEndHandler);
			this.btn_team1.TouchEnd += new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.Team1TouchEndHandler);
			this.btn_team2.TouchEnd += new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.Team2TouchEndHandler);
		}
		
		protected override void UnregisterFocusedListeners ()
		{
			base.UnregisterFocusedListeners ();
			this.btn_ready.TouchEnd -= new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.ReadyTouchEndHandler);
			this.btn_close.TouchEnd -= new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.CloseTouchEndHandler);
			this.btn_team1.TouchEnd -= new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.Team1TouchEndHandler);
			this.btn_team2.TouchEnd -= new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler (this.Team2TouchEndHandler);
		}
		
		/// <summary>
		/// Runs on every focus gain, so everything here must be repeatable: lists are reset and
		/// resized, room info is re-requested and the intro replays.
		/// </summary>
		protected override void OnFocusIn (object sender, System.EventArgs e)
		{
			base.OnFocusIn (sender, e);

			// The match-found sound plays only while IsDataUpToDate is false; setting it true
			// first means later focus gains stay silent until that flag is cleared again.
			if (!this.IsDataUpToDate) {
				this.IsDataUpToDate = true;
				this.Root?.GetBridge<SoundBridge> ().PlaySFX ("sfx_ui_match_found");
			}
			
			// The team switch buttons appear only when the profile is a developer and
			// DebugTweakers.EnableTeamSwitching is on; a null Root or Profile leaves them hidden.
			var isDebugCheat = false;
			if (this.Root?.Profile?.IsDeveloper ?? false)
				isDebugCheat = this.Root.Profile.IsDeveloper && DebugTweakers.EnableTeamSwitching;
			this.btn_team1.Visible = isDebugCheat;
			this.btn_team2.Visible = isDebugCheat;
			
			this.tf_title.StringID = "menu.match_found";
			this.list_team.ResetChampionList ();
			this.list_opponent.ResetChampionList ();
			// DeathMatch shows five portrait slots per side; every other mode shows one.
			this.list_team.ItemCount = (this._mobaBridge.Mode == MobaModes.DeathMatch) ? 5 : 1;
			this.list_opponent.ItemCount = (this._mobaBridge.Mode == MobaModes.DeathMatch) ? 5 : 1;
			// Room info is requested only when the bridge state, read as an int, lies in the
			// inclusive range 12304 to 12336; outside it the lists stay empty until the next focus
			// gain.
			if ((int)this._mobaBridge.CurrentMobaState >= 12304 && (int)this._mobaBridge.CurrentMobaState <= 12336) {
				this._mobaBridge.GetRoomInfoRequest (OnMobaRoomInfoHandler, false);
			}

			// The bridge's match-cancel event is routed to OnCancelQueueHandler, which pops this
			// menu.
			_mobaBridge.OnMatchCanceled += OnCancelQueueHandler;
			
			StartIntroAnimation ();
		}
		
		/// <summary>
		/// Besides the base pop handling, tells the bridge to release its listeners and does the
		/// same VFX and tween cleanup as Destroy, nulling the fields so a later Destroy skips them.
		/// </summary>
		protected override void OnPop (object sender, System.EventArgs e)
		{
			base.OnPop (sender, e);
			this.Root.GetBridge<MobaBridge> ().ReleaseListeners ();
			if (this.cmp_vfxPool != null) {
				this.cmp_vfxPool.ReleaseInstance (this.vfx_burning);
			}
			this.cmp_vfxPool = null;
			
			this.vfx_burning = null;
			if (this.tween_vs != null) {
				this.tween_vs.Kill ();
			}
			
			this.tween_vs = null;
		}
		
		/// <summary>
		/// All intro tweens start together: the VS badge zooms in from 8x scale at Y 0, its
		/// visibility is switched on by a tween's onStart callback, the VFX pool jumps to X 650
		/// fully opaque, the burning VFX grows to scale 180, and the whole menu slides in from Y
		/// 650 with OnIntroCompleteHandler chained to its end.
		/// </summary>
		private void StartIntroAnimation ()
		{
			UserInterface.Utilities.TweenMax.From (this.mc_vs, 350, new {Y = 0, Alpha = 250, ScaleX = 8f, ScaleY = 8f, ease = new EaseDelegate (Exponential.EaseIn)});
			UserInterface.Utilities.TweenMax.To (this.mc_vs, 250, new {onStart = new UserInterface.Utilities.TweenDelegate (OnStartAniVSHandler)});
			UserInterface.Utilities.TweenMax.To (this.cmp_vfxPool, 0, new {X = 650, Alpha = 1});
			UserInterface.Utilities.TweenMax.To (this.vfx_burning, 300, new {Y = 650, UniformScale = 180, ease = new EaseDelegate (Back.EaseOut)});
			UserInterface.Utilities.TweenMax.From (this, 100, new {Y = 650, ease = new EaseDelegate (Exponential.EaseIn), onComplete = new UserInterface.Utilities.TweenDelegate (OnIntroCompleteHandler)});
		}
		
		private void OnStartAniVSHandler (UserInterface.Utilities.ITween tween, object param)
		{
			this.mc_vs.Visible = true;
		}
		
		/// <summary>
		/// Starts the VS bitmap tween only after the menu has finished sliding in, and stores it so
		/// it can be killed later.
		/// </summary>
		private void OnIntroCompleteHandler (UserInterface.Utilities.ITween tween, object param)
		{
			this.tween_vs = UserInterface.Utilities.TweenMax.To (this.vfx_vs, 1000, new {ScaleX = 1, ScaleY = 0.7f, X = 0.11f, Y = 0.1f, Rotation = -1, Alpha = true});
		}
		
		/// <summary>
		/// Debug-only handlers; the buttons are visible only under the developer check in
		/// OnFocusIn, and each asks the bridge to move the local player to the named side.
		/// </summary>
		private void Team1TouchEndHandler (object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			_mobaBridge.DebugSelectTeamRequest ("Player");
		}
		
		private void Team2TouchEndHandler (object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			_mobaBridge.DebugSelectTeamRequest ("Enemy");
		}
		
		/// <summary>
		/// Reply to GetRoomInfoRequest; it does nothing unless the lobby state is JOINING_TEAM, so
		/// a late reply in another state leaves the display unchanged.
		/// </summary>
		private void OnMobaRoomInfoHandler (MobaRoomVO roomVo)
		{
			if (this._mobaBridge.CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.JOINING_TEAM) {
				// Counts ready players over both teams, e.g. 2 of 5 ready in team 1 and 3 of 5 in
				// team 2 gives readyCnt 5 and the text "5 / 10 " followed by the localized ready
				// word.
				int readyCnt = 0;
				this._mobaBridge.PlayersTeam1.ForEach (x => readyCnt = (x.IsReady) ? readyCnt + 1 : readyCnt);
				this._mobaBridge.PlayersTeam2.ForEach (x => readyCnt = (x.IsReady) ? readyCnt + 1 : readyCnt);
				
				// Team 1 always fills the player-side list and team 2 the opponent list.
				this.RefreshLoadout (list_team, this._mobaBridge.PlayersTeam1);
				this.RefreshLoadout (list_opponent, this._mobaBridge.PlayersTeam2);
				
				this.tf_ready.Text = readyCnt + " / " + (this._mobaBridge.PlayersTeam1.Count + this._mobaBridge.PlayersTeam2.Count)
				+ " " + LocalizationManager.FromStringID ("menu.moba_ready_adj");
				
				remainedTime = this.Root.GetBridge<MobaBridge>().TimeSpanForCurrentLobbyState;
				var totalMilliseconds = remainedTime.TotalMilliseconds;
				// Negative remaining time is clamped to zero before formatting, so an expired
				// countdown shows zero instead of a negative value.
				this.tf_timer.HtmlText = TextUtilities.FormatTime (Math.Max (0, totalMilliseconds));
				// The debug text is cleared on each reply before the room id and owner are
				// appended, so lines do not pile up across refreshes.
				this.tf_debug.Text = "";
				if (this._mobaBridge.Profile.IsDeveloper) {
					if (roomVo.RoomId != null) {
						this.tf_debug.Text += "RoomId: " + roomVo.RoomId;
					}
					if (roomVo.OwnerName != null) {
						this.tf_debug.Text += "\nRoomOwner: " + roomVo.OwnerName;
					}
				}
			}
		}
		
		/// <summary>
		/// Syncs a list's portraits with the bridge's player list. If the number of non-null
		/// champions differs from the number of players, the list is cleared and every player is
		/// added anew; otherwise each existing portrait with a matching PlayerId is updated in
		/// place.
		/// </summary>
		private void RefreshLoadout (UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList loadout, System.Collections.Generic.List<UserInterface.Bridges.PlayerProfile.VO.PlayerVO> players)
		{
			int validChampionCnt = 0;
			for (int i = 0; i < loadout.Champions.Count; i++) {
				if (loadout.Champions [i] != null) validChampionCnt++;
			}
			
			// Example: three players against two filled champion slots clears the list, so all
			// three players go through the add path below.
			if (players.Count != validChampionCnt) {
				loadout.ClearPlayers ();
			}
			foreach (var player in players) {
				var needToAddRenew = true;
				// Scans every slot for a portrait whose player id matches; a match updates
				// champion, player data and ready flag and suppresses the add.
				for (int i = 0; i < loadout.Champions.Count; i++) {
					var item = loadout.GetItem (i) as MobaChampionPortraitItem;
					if (item.PlayerVo != null && item.PlayerVo.PlayerId == player.PlayerId) {
						item.ChampionVO = player.PlayerChampionVo;
						item.PlayerVo = player;
						// The connect sound plays only on a not-ready to ready transition, so
						// repeated refreshes of an already ready player stay silent.
						if (!item.IsReady && player.IsReady) {
							Root?.GetBridge<SoundBridge>().PlaySFX ("sfx_ui_online_player_connect");
						}

						item.IsReady = player.IsReady;
						needToAddRenew = false;
					}
				}
				// A player with no matching portrait gets a new item whose ready flag comes from
				// IsChampionSelected, unlike the update path, which copies IsReady.
				if (needToAddRenew) {
					var item = loadout.AddPlayer (player);
					item.IsReady = player.IsChampionSelected;
				}
			}
		}
		
		private void TeamItemTouchEndHandler (object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}
		
		private void OpponentItemTouchEndHandler (object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}
		
		/// <summary>
		/// Input on the ready button is switched off before the request is sent so repeated taps
		/// cannot send repeated ready requests; nothing in this class switches it back on.
		/// </summary>
		private void ReadyTouchEndHandler (object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			this.btn_ready.MouseEnabled = false;
			this.btn_ready.MouseChildren = false;
			_mobaBridge.MobaReadyRequest ();
		}
		
		/// <summary>
		/// Closing does not pop the menu directly; it asks the bridge to cancel the queue and pops
		/// only in the callback.
		/// </summary>
		private void CloseTouchEndHandler (object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			_mobaBridge.CancelQueueRequest (false, OnCancelQueueHandler);
		}
		
		/// <summary>
		/// Pops only while Root is set, so a callback arriving after the menu has left its root
		/// does nothing.
		/// </summary>
		private void OnCancelQueueHandler ()
		{
			if (this.Root != null)
				MenuStack.Pop ();
		}
		
		private void OnMatchmakingCanceled (object response)
		{
			_mobaBridge.CancelQueueRequest (false, OnCancelQueueHandler);
			MenuStack.Pop ();
		}
		
		/// <summary>
		/// The hardware back key never leaves this menu; it shows the cannot-go-back notice,
		/// leaving the close button as the way to cancel.
		/// </summary>
		public override void OnBackKeyPress ()
		{
			Ixtarex.Engine.MenuManager.ShowCannotGoBack ();
		}

		/// <summary>
		/// Writes a field by token. Level 0 addresses this class, using the same token numbers as
		/// arc and GetFastValue; any higher level is handed to the base class with the level
		/// reduced by one. An unknown token at level 0 throws FastAccessException, and each cast
		/// throws if the value has the wrong type.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue (int token, int level, object value)
		{
			if (level == 0) {
				switch (token) {
				case 1:
					_mobaBridge = (UserInterface.Bridges.MOBA.MobaBridge)value;
					break;
				case 2:
					remainedTime = (System.TimeSpan)value;
					break;
				case 3:
					mc_background = (UserInterface.Components.BitmapBase)value;
					break;
				case 4:
					mc_timerDecoLeft = (UserInterface.Components.BitmapBase)value;
					break;
				case 5:
					mc_timerDecoRight = (UserInterface.Components.BitmapBase)value;
					break;
				case 6:
					tf_title = (UserInterface.Components.TextBase)value;
					break;
				case 7:
					tf_timer = (UserInterface.Components.TextBase)value;
					break;
				case 8:
					tf_ready = (UserInterface.Components.TextBase)value;
					break;
				case 9:
					tf_debug = (UserInterface.Components.TextBase)value;
					break;
				case 10:
					list_team = (UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList)value;
					break;
				case 11:
					list_opponent = (UserInterface.Menus.MOBA.Controls.MobaTeamLoadoutList)value;
					break;
				case 12:
					btn_ready = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 13:
					btn_team1 = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 14:
					btn_team2 = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 15:
					btn_close = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 16:
					mc_vs = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
					break;
				case 17:
					cmp_vfxPool = (Ixtarex.Engine.UI.VFX.VFXPool)value;
					break;
				case 18:
					vfx_burning = (Ixtarex.Engine.UI.VFX.VFX)value;
					break;
				case 19:
					vfx_vs = (UserInterface.Components.BitmapBase)value;
					break;
				case 20:
					tween_vs = (UserInterface.Utilities.ITween)value;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException (token);
				}
			} else {
				base.Aspects_IFastAccess_SetFastValue (token, level - 1, value);
			}
		}
		
		/// <summary>
		/// Read counterpart of SetFastValue with the same token table; remainedTime is a TimeSpan,
		/// so it is returned boxed.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue (int token, int level)
		{
			if (level == 0) {
				switch (token) {
				case 1:
					return _mobaBridge;
				case 2:
					return remainedTime;
				case 3:
					return mc_background;
				case 4:
					return mc_timerDecoLeft;
				case 5:
					return mc_timerDecoRight;
				case 6:
					return tf_title;
				case 7:
					return tf_timer;
				case 8:
					return tf_ready;
				case 9:
					return tf_debug;
				case 10:
					return list_team;
				case 11:
					return list_opponent;
				case 12:
					return btn_ready;
				case 13:
					return btn_team1;
				case 14:
					return btn_team2;
				case 15:
					return btn_close;
				case 16:
					return mc_vs;
				case 17:
					return cmp_vfxPool;
				case 18:
					return vfx_burning;
				case 19:
					return vfx_vs;
				case 20:
					return tween_vs;
				default:
					throw new Ixtarex.Aspects.FastAccessException (token);
				}
			} else {
				return base.Aspects_IFastAccess_GetFastValue (token, level - 1);
			}
		}
		
		/// <summary>
		/// Synchronized so that two threads cannot both build the shared map at once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static System.Int32 arc (Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null) {
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(20) {
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "_mobaBridge"), 1},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "remainedTime"), 2},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "mc_background"), 3},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "mc_timerDecoLeft"), 4},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "mc_timerDecoRight"), 5},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "tf_title"), 6},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "tf_timer"), 7},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "tf_ready"), 8},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "tf_debug"), 9},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "list_team"), 10},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "list_opponent"), 11},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "btn_ready"), 12},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "btn_team1"), 13},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "btn_team2"), 14},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "btn_close"), 15},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "mc_vs"), 16},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "cmp_vfxPool"), 17},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "vfx_burning"), 18},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "vfx_vs"), 19},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaMatchmaking", "tween_vs"), 20},
					
				};
			}
			
			int token;
			if (!__FastAccessMap.TryGetValue (fastTokenKey, out token)) {
				// Unknown keys belong to an ancestor, so the lookup climbs one level, letting the
				// base encode how far up the field lives.
				token = UserInterface.Components.PopUpMenu.brm (fastTokenKey, level + 1);
			} else {
				// Packs the level into bits 24 and up, e.g. tf_timer (7) at level 2 gives 7 | (2
				// << 24) = 33554439; field numbers must therefore stay below 2^24.
				token |= level << 24;
			}
			
			return token;
		}
	}
}
