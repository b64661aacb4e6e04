/*
 * Builds and runs the General tab of the settings menu. It holds music and sound-effect volume
 * sliders, power-saving and notification checkboxes, a scrollable list of six combat-text and
 * buff-icon toggles, a list of community links, and sign-in buttons for Facebook, Game Center and
 * Google Play Games. The constructor lays out every child. Init supplies the root manager and
 * setting bridge, Root is assigned separately, and RefreshData loads the SettingVO that the
 * handlers read and write. RegisterFocusedListeners and UnregisterFocusedListeners attach and
 * detach all input handlers as a pair. Sign-in actions open a throbber transaction that each
 * callback closes before RefreshSnsData re-reads the login states.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using Game;
namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// Also implements IFastAccess, so its fields can be read and written by numeric token through
	/// GetFastValue and SetFastValue as well as by name.
	/// </summary>
	internal class SettingTabGeneral : Sprite, IFastAccess
	{
		/// <summary>
		/// Indexes into list_social; they equal the case values in SocialItemCreateHandler and
		/// SocialItemTouchEndHandler, and rows stack by index, so customer care (0) is on top and
		/// forums (4) at the bottom.
		/// </summary>
		private const int IDX_SOCIAL_CUSTOMER_CARE = 0;

		private const int IDX_SOCIAL_FORUMS = 4;

		private const int IDX_SOCIAL_FACEBOOK = 1;

		private const int IDX_SOCIAL_YOUTUBE = 3;

		private const int IDX_SOCIAL_TWITTER = 2;

		/// <summary>
		/// Settings snapshot loaded by RefreshData; the slider, checkbox and HUD-list handlers
		/// change it in place and hand the same object to settingBridge.Save, and it stays null
		/// until RefreshData has run.
		/// </summary>
		private SettingVO settingVO;

		private SettingBridge settingBridge;

		/// <summary>
		/// Set by Init and used for bridges, the throbber and alerts; Root is a separate reference
		/// that Init does not set, and RefreshData, RefreshSnsData and GraphicsTouchEndHandler read
		/// Root instead.
		/// </summary>
		private RootManager rootManager;

		private VolumeSlider cmp_musicVolume;

		private VolumeSlider cmp_sfxVolume;

		/// <summary>
		/// Six check rows, one per combat-text or buff-icon flag; selection in this list is what
		/// turns a flag on or off.
		/// </summary>
		private ScrollableListBase list_hudOptions;

		/// <summary>
		/// Community buttons; its row count depends on the legal profile, see RefreshData.
		/// </summary>
		private ListBase list_social;

		private TextBase tf_gameLabel;

		private TextBase tf_musicLabel;

		private TextBase tf_sfxLabel;

		private TextBase tf_socialLabel;

		private TextBase tf_combatTextLabel;

		/// <summary>
		/// Hidden by RefreshData when the bridge reports power-saving mode unavailable, though its
		/// value is still filled in.
		/// </summary>
		private SettingsCheckBox mc_graphicsCheckBox;

		private SettingsCheckBox mc_notificationCheckBox;

		private SocialNetworkButton btn_facebook;

		private SocialNetworkButton btn_gameCenter;

		private SocialNetworkButton btn_google;

		/// <summary>
		/// Field-key to token map shared by all instances, built on the first FastAccessToken call.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Setter is internal, and token 18 can also assign it; RefreshSnsData returns without
		/// changes while it is null.
		/// </summary>
		public RootManager Root
		{
			get;
			internal set;
		}

		/// <summary>
		/// Children are added in a fixed order, and later AddChild calls draw above earlier ones,
		/// so the bottom frame added last sits over the rest; no handlers are attached here,
		/// RegisterFocusedListeners does that.
		/// </summary>
		public SettingTabGeneral()
		{
			tf_gameLabel = new TextBase();

			tf_gameLabel.Name = "tf_gameLabel";

			tf_gameLabel.MouseEnabled = false;

			tf_gameLabel.FontName = "BebasNeue";

			tf_gameLabel.FontSize = 80;

			tf_gameLabel.X = 118f;

			tf_gameLabel.Y = 204f;

			tf_gameLabel.Width = 500f;

			tf_gameLabel.StringID = "menu.settings_game";

			tf_gameLabel.IsUpperCase = true;

			tf_gameLabel.Filters = TextColors.LightBlueShadowLarge;

			AddChild(tf_gameLabel);

			tf_combatTextLabel = new TextBase();

			tf_combatTextLabel.Name = "tf_combatTextLabel";

			tf_combatTextLabel.MouseEnabled = false;

			tf_combatTextLabel.FontName = "BebasNeue";

			tf_combatTextLabel.FontSize = 80;

			tf_combatTextLabel.X = 770f;

			tf_combatTextLabel.Y = 204f;

			tf_combatTextLabel.Width = 500f;

			tf_combatTextLabel.StringID = "menu.settings_combat_text";

			tf_combatTextLabel.Filters = TextColors.LightBlueShadowLarge;

			AddChild(tf_combatTextLabel);

			tf_socialLabel = new TextBase();

			tf_socialLabel.Name = "tf_socialLabel";

			tf_socialLabel.MouseEnabled = false;

			tf_socialLabel.FontName = "BebasNeue";

			tf_socialLabel.FontSize = 80;

			tf_socialLabel.X = 1430f;

			tf_socialLabel.Y = 204f;

			tf_socialLabel.Width = 500f;

			tf_socialLabel.StringID = "menu.settings_community";

			tf_socialLabel.Filters = TextColors.LightBlueShadowLarge;

			AddChild(tf_socialLabel);

			// Six rows 138 apart put the last row's top at 690, past this rectangle's 600 height,
			// so the list has to scroll to reach it.
			Rectangle visibleRectangle = new Rectangle(20f, 0f, 550f, 600f);

			list_hudOptions = new ScrollableListBase(ListStrategies.Vertical, typeof(SimpleButton), visibleRectangle, new Rectangle?(visibleRectangle), 1f, 1, 30f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);

			list_hudOptions.Name = "list_hudOptions";

			list_hudOptions.X = 740f;

			list_hudOptions.Y = 345f;

			list_hudOptions.AddMask();

			// With DeselectWhenSelected, tapping a checked row raises ItemDeselect, so each row
			// toggles; DeselectOldest off together with MaxSelectableItems 6 from RefreshData lets
			// all six rows stay checked at once.
			list_hudOptions.DeselectWhenSelected = true;

			list_hudOptions.DeselectOldest = false;

			// Rows are built by CombatTextItemCreateHandler and get their checked state from
			// HUDOptionItemDataHandler.
			list_hudOptions.CreateItemFunction = CombatTextItemCreateHandler;

			list_hudOptions.SfxItemTap = "sfx_ui_move";

			AddChild(list_hudOptions);

			list_social = new ListBase();

			list_social.Name = "list_social";

			list_social.X = 1495f;

			list_social.Y = 340f;

			list_social.CreateItemFunction = SocialItemCreateHandler;

			AddChild(list_social);

			tf_musicLabel = new TextBase();

			tf_musicLabel.Name = "tf_musicLabel";

			tf_musicLabel.MouseEnabled = false;

			tf_musicLabel.FontName = "Roboto";

			tf_musicLabel.FontSize = 35;

			tf_musicLabel.Align = TextFormatAlign.Left;

			tf_musicLabel.TextColor = 9869556u;

			tf_musicLabel.X = 97f;

			tf_musicLabel.Y = 330f;

			tf_musicLabel.StringID = "menu.settings_music";

			AddChild(tf_musicLabel);

			tf_sfxLabel = new TextBase();

			tf_sfxLabel.Name = "tf_sfxLabel";

			tf_sfxLabel.MouseEnabled = false;

			tf_sfxLabel.FontName = "Roboto";

			tf_sfxLabel.FontSize = 35;

			tf_sfxLabel.Align = TextFormatAlign.Left;

			tf_sfxLabel.TextColor = 9869556u;

			tf_sfxLabel.X = 97f;

			tf_sfxLabel.Y = 450f;

			tf_sfxLabel.StringID = "menu.settings_sound_effects";

			AddChild(tf_sfxLabel);

			cmp_musicVolume = new VolumeSlider();

			cmp_musicVolume.Name = "cmp_musicVolume";

			cmp_musicVolume.X = 98f;

			cmp_musicVolume.Y = 380f;

			AddChild(cmp_musicVolume);

			cmp_sfxVolume = new VolumeSlider();

			cmp_sfxVolume.Name = "cmp_sfxVolume";

			cmp_sfxVolume.X = 98f;

			cmp_sfxVolume.Y = 500f;

			AddChild(cmp_sfxVolume);

			// btn_gameCenter is added to the display list below, and RefreshSnsData controls
			// whether it is visible.
			btn_gameCenter = new SocialNetworkButton(menuSettings.settings_icon_gameCenter);

			btn_gameCenter.Name = "btn_gameCenter";

			btn_gameCenter.ScaleX = 0.9f;

			btn_gameCenter.ScaleY = 0.9f;

			btn_gameCenter.X = 151f;

			btn_gameCenter.Y = 900f;

			btn_gameCenter.ConnectedStrId = "menu.settings_gamecenter_btn_already_connected";

			btn_gameCenter.DisconnectedStrId = "menu.settings_gamecenter_btn_connect";

			AddChild(btn_gameCenter);

			btn_facebook = new SocialNetworkButton(menuSettings.settings_icon_facebook);

			btn_facebook.Name = "btn_facebook";

			btn_facebook.ScaleX = 0.9f;

			btn_facebook.ScaleY = 0.9f;

			btn_facebook.X = 151f;

			btn_facebook.Y = 830f;

			btn_facebook.ConnectedStrId = "menu.settings_facebook_btn_already_connected";

			btn_facebook.DisconnectedStrId = "menu.settings_facebook_btn_connect";

			AddChild(btn_facebook);

			mc_graphicsCheckBox = new SettingsCheckBox("menu.settings_power_saving_mode");

			mc_graphicsCheckBox.Name = "mc_graphicsCheckBox";

			mc_graphicsCheckBox.X = 98f;

			mc_graphicsCheckBox.Y = 550f;

			AddChild(mc_graphicsCheckBox);

			mc_notificationCheckBox = new SettingsCheckBox("menu.settings_notification");

			mc_notificationCheckBox.Name = "mc_notificationCheckBox";

			mc_notificationCheckBox.X = 98f;

			mc_notificationCheckBox.Y = 660f;

			AddChild(mc_notificationCheckBox);

			// On Android the Facebook button moves up from 830 to 700, and the notification
			// checkbox takes the power-saving checkbox's Y of 550 instead of 660.
			if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
			{
				btn_facebook.Y = 700f;

				mc_notificationCheckBox.Y = mc_graphicsCheckBox.Y;
			}

			// Placed at 880; RefreshSnsData shows it only on Android, where the Facebook button
			// sits at 700.
			btn_google = new SocialNetworkButton(menuSettings.settings_icon_googleplaygames);

			btn_google.Name = "btn_google";

			btn_google.ScaleX = 0.9f;

			btn_google.ScaleY = 0.9f;

			btn_google.X = 151f;

			btn_google.Y = 880f;

			btn_google.ConnectedStrId = "android.settings_googleplaygames_btn_already_connected";

			btn_google.DisconnectedStrId = "android.settings_googleplaygames_btn_connect";

			AddChild(btn_google);

			Sprite mc_bottom = new BitmapBase(commonMisc.bottom_frame);

			mc_bottom.Name = "mc_bottom";

			mc_bottom.MouseChildren = false;

			mc_bottom.MouseEnabled = false;

			// Anchored to Global.Master.Bottom as read at construction, 108 above it, rather than
			// to a fixed Y.
			mc_bottom.Y = Global.Master.Bottom - 108f;

			AddChild(mc_bottom);
		}

		/// <summary>
		/// Must run before RegisterFocusedListeners, which subscribes to settingBridge.SnsConflict,
		/// and before RefreshData, which reads from settingBridge.
		/// </summary>
		public void Init(RootManager newRootManager, SettingBridge newSettingBridge)
		{
			rootManager = newRootManager;

			settingBridge = newSettingBridge;
		}

		/// <summary>
		/// Each line here has a matching removal in UnregisterFocusedListeners; calling this twice
		/// without unregistering adds the += handlers twice, while the Change slots are only
		/// overwritten.
		/// </summary>
		public void RegisterFocusedListeners()
		{
			list_hudOptions.ItemData += HUDOptionItemDataHandler;

			list_hudOptions.ItemSelect += HUDOptionItemSelectHandler;

			list_hudOptions.ItemDeselect += HUDOptionItemDeselectHandler;

			list_social.ItemTouchEnd += SocialItemTouchEndHandler;

			mc_graphicsCheckBox.TouchEnd += GraphicsTouchEndHandler;

			mc_notificationCheckBox.TouchEnd += NotificationTouchEndHandler;

			btn_facebook.TouchEnd += FacebookTouchEndHander;

			btn_gameCenter.TouchEnd += GameCenterTouchEndHandler;

			btn_google.TouchEnd += GooglePlayGamesTouchEndHander;

			cmp_musicVolume.TouchBegin += MusicVolumeTouchBegin;

			cmp_sfxVolume.TouchBegin += SfxVolumeTouchBegin;

			// Change is a single delegate slot, not an event, so it is assigned here and cleared
			// with null on unregister.
			cmp_musicVolume.Change = MusicVolumeChangeHandler;

			cmp_sfxVolume.Change = SFXVolumeChangeHandler;

			settingBridge.SnsConflict += SnsConflictHandler;
		}

		public void UnregisterFocusedListeners()
		{
			list_hudOptions.ItemData -= HUDOptionItemDataHandler;

			list_hudOptions.ItemSelect -= HUDOptionItemSelectHandler;

			list_hudOptions.ItemDeselect -= HUDOptionItemDeselectHandler;

			list_social.ItemTouchEnd -= SocialItemTouchEndHandler;

			mc_graphicsCheckBox.TouchEnd -= GraphicsTouchEndHandler;

			mc_notificationCheckBox.TouchEnd -= NotificationTouchEndHandler;

			btn_facebook.TouchEnd -= FacebookTouchEndHander;

			btn_gameCenter.TouchEnd -= GameCenterTouchEndHandler;

			btn_google.TouchEnd -= GooglePlayGamesTouchEndHander;

			cmp_musicVolume.TouchBegin -= MusicVolumeTouchBegin;

			cmp_sfxVolume.TouchBegin -= SfxVolumeTouchBegin;

			cmp_musicVolume.Change = null;

			cmp_sfxVolume.Change = null;

			settingBridge.SnsConflict -= SnsConflictHandler;
		}

		/// <summary>
		/// Builds one HUD row: indexes 0-2 are the leader, ally and enemy combat-text toggles, 3-5
		/// the matching buff-icon toggles, the same order the data and select handlers map to
		/// SettingVO flags; any index above 5 gets the enemy combat-text label.
		/// </summary>
		private DisplayObject CombatTextItemCreateHandler(int itemIndex, object[] args)
		{
			SettingsCheckBox settingsCheckBox;
			switch (itemIndex)
			{
			case 0:
				settingsCheckBox = new SettingsCheckBox("menu.settings_leader_combat_text");
				break;
			case 1:
				settingsCheckBox = new SettingsCheckBox("menu.settings_ally_combat_text");
				break;
			case 2:
				settingsCheckBox = new SettingsCheckBox("menu.settings_enemy_combat_text");
				break;
			case 3:
				settingsCheckBox = new SettingsCheckBox("menu.settings_leader_buff_icon");
				break;
			case 4:
				settingsCheckBox = new SettingsCheckBox("menu.settings_ally_buff_icon");
				break;
			case 5:
				settingsCheckBox = new SettingsCheckBox("menu.settings_enemy_buff_icon");
				break;
			default:
				settingsCheckBox = new SettingsCheckBox("menu.settings_enemy_combat_text");
				break;
			}

			settingsCheckBox.Name = "mc_checkBox" + itemIndex;

			// Rows are stacked 138 apart, so index 3 lands at Y 414.
			settingsCheckBox.Y = 138 * itemIndex;

			return settingsCheckBox;
		}

		/// <summary>
		/// Builds one community button labelled by index. When RefreshData sets ItemCount to 1,
		/// only index 0, customer care, is ever built.
		/// </summary>
		private DisplayObject SocialItemCreateHandler(int itemIndex, object[] args)
		{
			SimpleButton simpleButton = new SimpleButton(commonButton.btn_large);

			simpleButton.Name = "item_" + itemIndex;

			simpleButton.SfxTouchEnd = "sfx_ui_confirm";

			simpleButton.Textfield.Filters = TextColors.BasicShadow;

			switch (itemIndex)
			{
			case 0:
				simpleButton.LabelID = "menu.settings_customer_care";
				break;
			case 4:
				simpleButton.LabelID = "menu.settings_forums";
				break;
			case 1:
				simpleButton.LabelID = "menu.settings_facebook";
				break;
			case 3:
				simpleButton.LabelID = "menu.settings_youtube";
				break;
			case 2:
				simpleButton.LabelID = "menu.settings_twitter";
				break;
			}

			// Buttons are 140 apart, so index 4, the forums entry, sits at Y 560.
			simpleButton.Y = 140 * itemIndex;

			return simpleButton;
		}

		/// <summary>
		/// Listens on the stage rather than the slider, so a release is caught even off the slider;
		/// removing first keeps one subscription if TouchBegin fires again before any release.
		/// </summary>
		private void SfxVolumeTouchBegin(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.TouchEnd -= SfxVolumeTouchEnd;

			base.Stage.TouchEnd += SfxVolumeTouchEnd;
		}

		/// <summary>
		/// Runs once per drag because it unsubscribes itself; it plays a move sound and saves
		/// settingVO, which SFXVolumeChangeHandler has already updated during the drag.
		/// </summary>
		private void SfxVolumeTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.TouchEnd -= SfxVolumeTouchEnd;

			SoundBridge bridge = rootManager.GetBridge<SoundBridge>();

			bridge.PlaySFX("sfx_ui_move");

			settingBridge.Save(settingVO);
		}

		/// <summary>
		/// Same stage-level pattern as the effect slider, so a release anywhere ends the drag.
		/// </summary>
		private void MusicVolumeTouchBegin(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.TouchEnd -= MusicVolumeTouchEnd;

			base.Stage.TouchEnd += MusicVolumeTouchEnd;
		}

		/// <summary>
		/// Saves once per music drag and, unlike the effect slider, plays no sound.
		/// </summary>
		private void MusicVolumeTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.TouchEnd -= MusicVolumeTouchEnd;

			settingBridge.Save(settingVO);
		}

		/// <summary>
		/// Called while dragging: it keeps settingVO in step and pushes the value live through
		/// SetValue, while Save waits for the touch-end handler.
		/// </summary>
		private void MusicVolumeChangeHandler(object sender, float newValue, float prevValue)
		{
			settingVO.MusicVolume = newValue;

			settingBridge.SetValue("MusicVolume", newValue);
		}

		private void SFXVolumeChangeHandler(object sender, float newValue, float prevValue)
		{
			settingVO.SFXVolume = newValue;

			settingBridge.SetValue("SFXVolume", newValue);
		}

		/// <summary>
		/// Flips the checkbox and sends the new power-saving value to the bridge; the warning alert
		/// is shown in both directions, after the change.
		/// </summary>
		private void GraphicsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (mc_graphicsCheckBox.Value)
			{
				mc_graphicsCheckBox.Value = false;

				settingBridge.ChangePowerSavingMode(value: false);
			}
			else
			{
				mc_graphicsCheckBox.Value = true;

				settingBridge.ChangePowerSavingMode(value: true);
			}

			Root.GetControl<GenericAlert>().Alert("menu.settings_power_warning_text", "menu.settings_power_warning", "menu.common_btn_ok", "menu.common_btn_cancel");
		}

		/// <summary>
		/// The checkbox is toggled first, so the bridge and the following Save both see the new
		/// value.
		/// </summary>
		private void NotificationTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			SoundBridge bridge = rootManager.GetBridge<SoundBridge>();

			bridge.PlaySFX("sfx_ui_move");

			mc_notificationCheckBox.Value = !mc_notificationCheckBox.Value;

			settingBridge.ChangeNotificationOption(mc_notificationCheckBox.Value);

			settingBridge.Save(settingVO);
		}

		/// <summary>
		/// Opens the "snsConnect" throbber transaction, which the chosen callback or
		/// SnsConflictHandler ends; only an IsLoggedIn of exactly false leads to Login, while true
		/// and null both lead to Logout.
		/// </summary>
		private void FacebookTouchEndHander(object sender, TouchEventArgs touchEvent)
		{
			rootManager.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

			bool? isLoggedIn = btn_facebook.IsLoggedIn;

			if (isLoggedIn.HasValue)
			{
				isLoggedIn = btn_facebook.IsLoggedIn;

				bool value = false;

				if (isLoggedIn.GetValueOrDefault() == value && isLoggedIn.HasValue)
				{
					settingBridge.Login(Sns.FACEBOOK, FacebookLoginCallback);

					return;
				}
			}

			settingBridge.Logout(Sns.FACEBOOK, FacebookLogoutCallback);
		}

		/// <summary>
		/// The alert body key ends with the SnsResult name, so SUCCESS gives
		/// "menu.settings_facebook_connect_body_SUCCESS"; RefreshSnsData then re-reads every
		/// button's login state.
		/// </summary>
		private void FacebookLoginCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			rootManager.GetControl<GenericAlert>().Alert("menu.settings_facebook_connect_body_" + obj, "menu.settings_facebook_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel");

			RefreshSnsData();
		}

		private void FacebookLogoutCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			rootManager.GetControl<GenericAlert>().Alert("menu.settings_facebook_disconnect_body_" + obj, "menu.settings_facebook_disconnect_title", "menu.common_btn_ok", "menu.common_btn_cancel");

			RefreshSnsData();
		}

		/// <summary>
		/// Same flow as the Facebook button, except that connecting goes through
		/// settingBridge.TriggerAutoLogin instead of Login.
		/// </summary>
		private void GameCenterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			rootManager.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

			// Only a known false Game Center state logs in. A null state falls through to Logout.
			bool? isLoggedIn = btn_gameCenter.IsLoggedIn;

			if (isLoggedIn.HasValue)
			{
				isLoggedIn = btn_gameCenter.IsLoggedIn;

				bool value = false;

				if (isLoggedIn.GetValueOrDefault() == value && isLoggedIn.HasValue)
				{
					settingBridge.TriggerAutoLogin(Sns.GAMECENTER, GameCenterLoginCallback);

					return;
				}
			}

			settingBridge.Logout(Sns.GAMECENTER, GameCenterLogoutCallback);
		}

		/// <summary>
		/// SUCCESS takes the Game Center body key; any other result takes a key built on the
		/// Facebook connect-body prefix, shown under the Game Center title.
		/// </summary>
		private void GameCenterLoginCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			if (obj == SnsResult.SUCCESS)
			{
				rootManager.GetControl<GenericAlert>().Alert("menu.settings_gamecenter_connect_body_" + obj, "menu.settings_gamecenter_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
			else
			{
				rootManager.GetControl<GenericAlert>().Alert("menu.settings_facebook_connect_body_" + obj, "menu.settings_gamecenter_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}

			RefreshSnsData();
		}

		private void GameCenterLogoutCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			rootManager.GetControl<GenericAlert>().Alert("menu.settings_gamecenter_disconnect_body_" + obj, "menu.settings_gamecenter_disconnect_title", "menu.common_btn_ok", "menu.common_btn_cancel");

			RefreshSnsData();
		}

		/// <summary>
		/// Ends the "snsConnect" throbber transaction when the bridge reports a conflict; no alert
		/// and no button refresh happen here.
		/// </summary>
		private void SnsConflictHandler(object sender, object args)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");
		}

		/// <summary>
		/// Inverse of the other two buttons' test: only IsLoggedIn exactly true logs out, so false
		/// and null both start Login.
		/// </summary>
		private void GooglePlayGamesTouchEndHander(object sender, TouchEventArgs touchEvent)
		{
			rootManager.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

			bool? isLoggedIn = btn_google.IsLoggedIn;

			if (isLoggedIn.HasValue)
			{
				isLoggedIn = btn_google.IsLoggedIn;

				bool value = true;

				if (isLoggedIn.GetValueOrDefault() == value && isLoggedIn.HasValue)
				{
					settingBridge.Logout(Sns.GOOGLE_PLAY_GAMES, GooglePlayGamesLogoutCallback);

					return;
				}
			}

			settingBridge.Login(Sns.GOOGLE_PLAY_GAMES, GooglePlayGamesLoginCallback);
		}

		private void GooglePlayGamesLoginCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			rootManager.GetControl<GenericAlert>().Alert("android.settings_googleplaygames_connect_body_" + obj, "android.settings_googleplaygames_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel");

			RefreshSnsData();
		}

		private void GooglePlayGamesLogoutCallback(SnsResult obj)
		{
			rootManager.GetControl<Throbber>().TransactionEnd("snsConnect");

			rootManager.GetControl<GenericAlert>().Alert("android.settings_googleplaygames_disconnect_body_" + obj, "android.settings_googleplaygames_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel");

			RefreshSnsData();
		}

		/// <summary>
		/// Runs as a row receives data: it reads the flag for the row index from settingVO and,
		/// when the flag is on, adds the index to SelectedIndexes once and checks the box. An off
		/// flag changes neither the selection nor the box.
		/// </summary>
		private void HUDOptionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			SettingsCheckBox settingsCheckBox = e.DisplayItem as SettingsCheckBox;
			bool isOn = false;
			switch (e.ItemIndex)
			{
			case 0:
				isOn = settingVO.IsPlayerCombatTextOn;
				break;
			case 1:
				isOn = settingVO.IsAllyCombatTextOn;
				break;
			case 2:
				isOn = settingVO.IsEnemyCombatTextOn;
				break;
			case 3:
				isOn = settingVO.IsPlayerBuffIconOn;
				break;
			case 4:
				isOn = settingVO.IsAllyBuffIconOn;
				break;
			case 5:
				isOn = settingVO.IsEnemyBuffIconOn;
				break;
			}
			if (isOn)
			{
				if (!list_hudOptions.SelectedIndexes.Contains(e.ItemIndex))
				{
					list_hudOptions.SelectedIndexes.Add(e.ItemIndex);
				}
				settingsCheckBox.Value = true;
			}
		}

		/// <summary>
		/// Sets the row's flag true, checks its box and saves the whole settingVO at once, so each
		/// tap is persisted; an index outside 0-5 sets no flag but still checks and saves.
		/// </summary>
		private void HUDOptionItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			SettingsCheckBox settingsCheckBox = e.DisplayItem as SettingsCheckBox;
			switch (e.ItemIndex)
			{
			case 0:
				settingVO.IsPlayerCombatTextOn = true;
				break;
			case 1:
				settingVO.IsAllyCombatTextOn = true;
				break;
			case 2:
				settingVO.IsEnemyCombatTextOn = true;
				break;
			case 3:
				settingVO.IsPlayerBuffIconOn = true;
				break;
			case 4:
				settingVO.IsAllyBuffIconOn = true;
				break;
			case 5:
				settingVO.IsEnemyBuffIconOn = true;
				break;
			}

			settingsCheckBox.Value = true;

			settingBridge.Save(settingVO);
		}

		/// <summary>
		/// Mirror of the select handler: it clears the row's flag, unchecks the box and saves at
		/// once.
		/// </summary>
		private void HUDOptionItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			SettingsCheckBox settingsCheckBox = e.DisplayItem as SettingsCheckBox;
			switch (e.ItemIndex)
			{
			case 0:
				settingVO.IsPlayerCombatTextOn = false;
				break;
			case 1:
				settingVO.IsAllyCombatTextOn = false;
				break;
			case 2:
				settingVO.IsEnemyCombatTextOn = false;
				break;
			case 3:
				settingVO.IsPlayerBuffIconOn = false;
				break;
			case 4:
				settingVO.IsAllyBuffIconOn = false;
				break;
			case 5:
				settingVO.IsEnemyBuffIconOn = false;
				break;
			}

			settingsCheckBox.Value = false;

			settingBridge.Save(settingVO);
		}

		/// <summary>
		/// Index 0 opens customer care and returns. Indexes 1-4 open an outside page through a
		/// null-conditional Browser call, and the forum and Twitter entries also start a tracking
		/// hit handed to MoreAsync.FireAndForgetTask, so the handler does not wait on it.
		/// </summary>
		private void SocialItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			switch (e.ItemIndex)
			{
			case 0:
				GameApplication.Instance.World.Browser.ShowCustomerCare();

				return;
			case 1:
			{
				var world = GameApplication.Instance.World;

				String url = "https://facebook.example/page/";

				world.Browser?.OpenUrl(url, true);
				break;
			}
			case 4:
			{
				var world = GameApplication.Instance.World;

				String url = "https://forum.example/index.php?f=2274&curpage=flist";

				world.Browser?.OpenUrl(url, true);

				MoreAsync.FireAndForgetTask(base.Stage.World.TrackingHits.HitCustom(base.Stage.World.CancellationToken, "FORUM"), "C:\\DH6\\trunk\\UserInterface\\Menus\\Setting\\Controls\\SettingTabGeneral.cs", "SocialItemTouchEndHandler", 536);
				break;
			}
			case 2:
			{
				var world = GameApplication.Instance.World;

				String url = "https://twitter.example/page";

				world.Browser?.OpenUrl(url, true);

				MoreAsync.FireAndForgetTask(base.Stage.World.TrackingHits.HitCustom(base.Stage.World.CancellationToken, "twitter"), "C:\\DH6\\trunk\\UserInterface\\Menus\\Setting\\Controls\\SettingTabGeneral.cs", "SocialItemTouchEndHandler", 540);
				break;
			}
			case 3:
				GameApplication.Instance.World.Browser?.OpenUrl("https://youtube.example/channel/sample-channel", true);

				break;
			}
		}

		/// <summary>
		/// Reloads settingVO from the bridge and writes it into every control, then refreshes the
		/// sign-in buttons; it needs Init and Root to have been set, since it reads both
		/// settingBridge and Root.Profile.
		/// </summary>
		public void RefreshData()
		{
			settingVO = settingBridge.GetSetting();

			// Six rows with all six selectable, one per HUD flag.
			list_hudOptions.ItemCount = 6;

			list_hudOptions.MaxSelectableItems = 6;

			// The T2 legal profile gets all five community entries; any other profile gets a count
			// of 1, which is only the customer-care button.
			list_social.ItemCount = ((Root.Profile.MyLegalProfile == Game.PlayerProfileComponent.LegalProfile.T2) ? 5 : 1);

			list_social.MaxSelectableItems = 0;

			list_social.SelectedIndex = 0;

			mc_graphicsCheckBox.Visible = settingBridge.CheckIfYouCanHavePowerSavingMode();

			mc_graphicsCheckBox.Value = settingVO.IsPowerSavingOn;

			mc_notificationCheckBox.Value = settingVO.IsNotificationsOn;

			cmp_musicVolume.Value = settingVO.MusicVolume;

			cmp_sfxVolume.Value = settingVO.SFXVolume;

			RefreshSnsData();
		}

		public void RefreshSnsData()
		{
			// Returns without changes until both settingBridge and Root exist, so it can be called
			// before setup completes.
			if (settingBridge == null || Root == null)
			{
				return;
			}

			btn_facebook.IsLoggedIn = settingBridge.IsSocialNetworkLoggedIn(Sns.FACEBOOK);

			// Facebook is offered only for the T2 legal profile.
			btn_facebook.Visible = (Root.Profile.MyLegalProfile == Game.PlayerProfileComponent.LegalProfile.T2);

			btn_gameCenter.IsLoggedIn = settingBridge.IsSocialNetworkLoggedIn(Sns.GAMECENTER);

			// T2, developer, Device "PC" hides the button; T2 and not a developer shows it on any
			// device; a null Instance makes Device null, which is not "PC", so it shows.
			btn_gameCenter.Visible = Root.Profile.MyLegalProfile == Game.PlayerProfileComponent.LegalProfile.T2 && (!Root.Profile.IsDeveloper || GameApplication.Instance?.Device != "PC");

			btn_google.IsLoggedIn = settingBridge.IsSocialNetworkLoggedIn(Sns.GOOGLE_PLAY_GAMES);

			// Shown only on Android for the T2 legal profile.
			btn_google.Visible = (PlatformId.ANDROID == GameApplication.Instance.PlatformId && Root.Profile.MyLegalProfile == Game.PlayerProfileComponent.LegalProfile.T2);

			btn_google.MouseEnabled = true;
		}

		/// <summary>
		/// Level 0 addresses this class's own fields by tokens 1-18; any other level goes to the
		/// base class with the level reduced by one. An unknown token at level 0 throws
		/// FastAccessException, and a value of the wrong type fails in the cast.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);

				return;
			}
			switch (token)
			{
			case 1:
				settingVO = (SettingVO)value;
				break;
			case 2:
				settingBridge = (SettingBridge)value;
				break;
			case 3:
				rootManager = (RootManager)value;
				break;
			case 4:
				cmp_musicVolume = (VolumeSlider)value;
				break;
			case 5:
				cmp_sfxVolume = (VolumeSlider)value;
				break;
			case 6:
				list_hudOptions = (ScrollableListBase)value;
				break;
			case 7:
				list_social = (ListBase)value;
				break;
			case 8:
				tf_gameLabel = (TextBase)value;
				break;
			case 9:
				tf_musicLabel = (TextBase)value;
				break;
			case 10:
				tf_sfxLabel = (TextBase)value;
				break;
			case 11:
				tf_socialLabel = (TextBase)value;
				break;
			case 12:
				tf_combatTextLabel = (TextBase)value;
				break;
			case 13:
				mc_graphicsCheckBox = (SettingsCheckBox)value;
				break;
			case 14:
				mc_notificationCheckBox = (SettingsCheckBox)value;
				break;
			case 15:
				btn_facebook = (SocialNetworkButton)value;
				break;
			case 16:
				btn_gameCenter = (SocialNetworkButton)value;
				break;
			case 17:
				btn_google = (SocialNetworkButton)value;
				break;
			case 18:
				Root = (RootManager)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Same token table and level rule as SetFastValue, reading instead of writing.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level != 0)
			{
				result = base.GetFastValue(token, level - 1);
			}
			else
			{
				switch (token)
				{
				case 1:
					result = settingVO;
					break;
				case 2:
					result = settingBridge;
					break;
				case 3:
					result = rootManager;
					break;
				case 4:
					result = cmp_musicVolume;
					break;
				case 5:
					result = cmp_sfxVolume;
					break;
				case 6:
					result = list_hudOptions;
					break;
				case 7:
					result = list_social;
					break;
				case 8:
					result = tf_gameLabel;
					break;
				case 9:
					result = tf_musicLabel;
					break;
				case 10:
					result = tf_sfxLabel;
					break;
				case 11:
					result = tf_socialLabel;
					break;
				case 12:
					result = tf_combatTextLabel;
					break;
				case 13:
					result = mc_graphicsCheckBox;
					break;
				case 14:
					result = mc_notificationCheckBox;
					break;
				case 15:
					result = btn_facebook;
					break;
				case 16:
					result = btn_gameCenter;
					break;
				case 17:
					result = btn_google;
					break;
				case 18:
					result = Root;
					break;
				default:
					throw new FastAccessException(token);
				}
			}

			return result;
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so __FastAccessMap cannot be built by
		/// two threads at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int FastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(18)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "settingVO")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "settingBridge")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "rootManager")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "cmp_musicVolume")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "cmp_sfxVolume")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "list_hudOptions")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "list_social")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "tf_gameLabel")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "tf_musicLabel")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "tf_sfxLabel")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "tf_socialLabel")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "tf_combatTextLabel")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "mc_graphicsCheckBox")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "mc_notificationCheckBox")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "btn_facebook")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "btn_gameCenter")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "btn_google")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.SettingTabGeneral", "Root")] = 18
				};
			}
			// A key this class does not own is passed to Sprite one level deeper; a key it owns is
			// tagged with the level in bits 24 and up, so btn_google at level 2 gives 17 | (2 <<
			// 24) = 33554449.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				value = Sprite.FastAccessToken(fastTokenKey, level + 1);
			}
			else
			{
				value |= level << 24;
			}

			return value;
		}
	}
}
