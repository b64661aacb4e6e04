/*
 * Shows one button per supported language in a horizontal, masked list, marks the active language,
 * and switches client and server language after the player confirms in an alert. The constructor
 * builds the title text and the list. Init must run afterwards to set the item count and the
 * preselected index, taken from the stored "language" value or else from the current localization
 * language. The item data, select and deselect handlers are attached only between
 * RegisterFocusedListeners and UnregisterFocusedListeners, so those calls should come in pairs.
 * Confirming the alert hides the menus, awaits the language change, then reloads the hub after two
 * chained one-second delays.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
	[Weave] internal class SettingTabLanguage : Sprite
	{
		public LanguageInfo SelectedLanguage { get; set; }

		[Bind] private ScrollableListBase list_langages;
		private List<LanguageInfo> _supportedLanguages;
		private LanguageInfo[] _exoticLanguages;
		[Bind] private TextBase tf_languages;

		public SettingTabLanguage()
		{
			// The order of this list defines the list's item indexes: item i always shows
			// _supportedLanguages[i], and Init and every handler rely on that mapping.
			_supportedLanguages = LanguageInfo.Languages.FindAll((LanguageInfo x) => x.Supported);
			_exoticLanguages = new LanguageInfo[]
			{
				LanguageInfo.ArabicModernStandard,
				LanguageInfo.ChineseSimplifiedMandarin,
				LanguageInfo.ChineseTraditionalCantonese,
				LanguageInfo.Japanese,
				LanguageInfo.Korean,
				LanguageInfo.Russian,
				LanguageInfo.Thai,
			};

			//Language Title Message Field
			tf_languages = new TextBase
			{
				Name = "tf_languages",
				MouseEnabled = false,
				FontName = "BebasNeue",
				FontSize = 4 * 20,
				X = 875f,
				Y = 204f,
				StringID = "menu.settings_language",
				IsUpperCase = true,
				Filters = TextColors.LightBlueShadowLarge
			};
			AddChild(tf_languages);

			//Language Button List
			Rectangle viewOriginal = new Rectangle(0, 0, 1678, 800);
			// Same width as the original view but 100 pixels shorter, so 1678 by 700 instead of
			// 1678 by 800.
			Rectangle viewOverride = new Rectangle(0, 0, viewOriginal.Width, viewOriginal.Height - 100);
			list_langages = new ScrollableListBase(ListStrategies.Horizontal, typeof(SimpleButton), viewOriginal, viewOverride)
			{
				Name = "list_langugages",
				X = 185,
				Y = 320,
				CreateItemFunction = LanguageItemCreateHandler,
			};
			list_langages.AddMask();
			AddChild(list_langages);
		}

		public void Init()
		{
			list_langages.ItemCount = _supportedLanguages.Count;
			string lastLanguage = null;
			// If the tab is not yet on a stage, lastLanguage stays null and the current
			// localization language is used instead.
			if (Stage != null && Stage.World != null && Stage.World.LocalStorage != null)
			{
				lastLanguage = Stage.World.LocalStorage.Get<string>("language", null);
			}
			if (lastLanguage != null)
			{
				SelectedLanguage = LanguageInfo.FindLanguage(lastLanguage, null);
			}
			else
			{
				SelectedLanguage = LocalizationManager.CurrentLanguage;
			}
			// IndexOf returns -1 when the chosen language is not among the supported ones, for
			// example when FindLanguage gave null.
			list_langages.SelectedIndex = _supportedLanguages.IndexOf(SelectedLanguage);
		}

		public void RegisterFocusedListeners()
		{
			// These are += subscriptions, so registering twice without unregistering makes each
			// handler run twice per event.
			list_langages.ItemData += LanguageItemDataHandler;
			list_langages.ItemSelect += LanguageItemSelectHandler;
			list_langages.ItemDeselect += LanguageItemDeselectHandler;
		}

		public void UnregisterFocusedListeners()
		{
			list_langages.ItemData -= LanguageItemDataHandler;
			list_langages.ItemSelect -= LanguageItemSelectHandler;
			list_langages.ItemDeselect -= LanguageItemDeselectHandler;
		}

		private DisplayObject LanguageItemCreateHandler(int itemIndex, object[] args)
		{
			SimpleButton btn = new SimpleButton(commonButton.btn_large);
			btn.Name = "btn_language" + itemIndex;
			// The touch-end sound is cleared on every language button; ChangeLanguage plays its
			// own confirm sound.
			btn.SfxTouchEnd = null;
			btn.Textfield.Filters = TextColors.BasicShadow;
			return btn;
		}

		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton btn = e.DisplayItem as SimpleButton;
			LanguageInfo language = _supportedLanguages[e.ItemIndex];
			// Only the Indonesian endonym is uppercased; every other endonym is shown as it is
			// stored.
			if (language.Exonym == "Indonesian")
			{
				btn.LabelID = Stage.World.Localization.ApplyFontFromLanguage(language.Endonym.ToUpper(), language);
			}
			else
			{
				btn.LabelID = Stage.World.Localization.ApplyFontFromLanguage(language.Endonym, language);
			}

			// The selected language's button is blue and takes no input, so it cannot be picked
			// again; every other button has input enabled.
			if (SelectedLanguage == language)
			{
				btn.AddBackground(commonButton.btn_large_blue);
				btn.MouseEnabled = false;
				btn.MouseChildren = false;
			}
			else
			{
				btn.MouseEnabled = true;
				btn.MouseChildren = true;
			}
		}

		private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton btn = e.DisplayItem as SimpleButton;
			btn.AddBackground(commonButton.btn_large_blue);
			btn.MouseEnabled = false;
			btn.MouseChildren = false;
			// The alert opens only for a language other than the current one. The target
			// LanguageInfo is passed as the alert's last argument and comes back as
			// PopUpAnswer.Params in ChangeLanguageConfirm.
			if (SelectedLanguage != _supportedLanguages[e.ItemIndex] && Stage != null)
			{
				//change language!
				RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
				root.GetControl<GenericAlert>().Alert("settings.popup_change_language_body", "settings.popup_change_language_title", "menu.common_btn_ok", "menu.common_btn_cancel", ChangeLanguageConfirm, false, false, null, _supportedLanguages[e.ItemIndex]);
			}
		}

		private void ChangeLanguageConfirm(object sender, PopUpAnswer args)
		{
			// The cast uses "as", so Params that is not a LanguageInfo reaches ChangeLanguage as
			// null.
			ChangeLanguage(args.Params as LanguageInfo);
		}

		private async void ChangeLanguage(LanguageInfo language)
		{
			SelectedLanguage = language;
			if (Stage != null)
			{
				// This flag stays true until loadAssets runs, about one second after the language
				// call returns.
				LocalizationManager.IsChangingLanguage = true;
				RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
				root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");

				root.GetControl<FreemiumBar>();

				root.GetControl<Throbber>().TransactionBegin("LanguageSetting", null, true);

				// Ends the "LanguageSetting" throbber transaction begun above and then loads the
				// hub. It runs one second after loadAssets, so about two seconds after the await
				// finishes.
				Tween.DelayedDelegate onComplete = delegate (object param)
				{
					root.GetControl<Throbber>().TransactionEnd("LanguageSetting");
					root.GetBridge<GameplayBridge>().LoadHUB();
				};

				Tween.DelayedDelegate loadAssets = delegate (object param)
				{
					Tween.DelayedCall(1f, onComplete, null, null);
					LocalizationManager.IsChangingLanguage = false;
				};

				// These are copied before the menus are popped, so the await and the calls after
				// it do not depend on this tab still being attached.
				LanguageInfo lang = SelectedLanguage;
				Stage stage = Stage;

				root.MenuStack.PopAllAbove(root.RootClass);
				root.MenuStack.Pop();
				root.LayerNavigation.Visible = false;
				root.LayerMenus.Visible = false;

				try
				{
					// A cancellation is swallowed so that execution still reaches the delayed call
					// below, which resets IsChangingLanguage, ends the throbber transaction and
					// loads the hub.
					await LocalizationManager.LocalizationComponent.SetClientAndServerLanguageAsync(lang, stage.Component.World.LevelCancellationToken);
				}
				catch (OperationCanceledException)
				{
					//catch the exception that was raised when we cancel a download (world level cancellation token)
				}

				Tween.DelayedCall(1f, loadAssets, null, null);
			}
		}

		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton btn = e.DisplayItem as SimpleButton;
			// The display item may not be a SimpleButton, so it is checked before its look and
			// input are restored.
			if (btn != null)
			{
				btn.AddBackground(commonButton.btn_large);
				btn.MouseEnabled = true;
				btn.MouseChildren = true;
			}
		}
	}
}
