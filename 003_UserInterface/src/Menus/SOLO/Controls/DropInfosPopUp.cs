/*
 * Builds a pop-up that shows what a drop table can yield, with one titled section for each
 * non-empty list (gear sets, champions, critters, champion shards, essences, stones, energy, gems)
 * stacked inside a vertically scrolling pane. The constructor lays everything out in one pass,
 * carrying a running yPos down the scroll content so each section starts below the one before it.
 * After layout, ScrollPaneScrollHandler runs once directly and then on every scroll change. It
 * either locks and vertically centres short content, or shows and hides the top and bottom arrows
 * for long content. The close button detaches the pop-up from its parent, and its handler is
 * attached and detached in the RegisterEventListeners and UnregisterEventListeners overrides.
 */
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Controls.ScrollPane;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.SOLO.Controls
{
	public class DropInfosPopUp : PopUp
	{
		private NineSliceBase mc_background;
		private TextBase tf_title;
		private TextBase tf_gearLabel;
		private TextBase tf_championLabel;
		private TextBase tf_critterLabel;
		private TextBase tf_essence;
		private TextBase tf_gem;
		private TextBase tf_stone;
		private TextBase tf_energy;
		/// <summary>
		/// Viewport for every section. Its Content sprite receives all labels, separators and item
		/// lists, and Content.Height drives the arrow and lock logic.
		/// </summary>
		private ScrollPaneBase mc_scrollPane;
		/// <summary>
		/// Row containers, one per section. Each container's X centres its items and its Y is the
		/// section's list position.
		/// </summary>
		private Sprite list_gearSets;
		private Sprite list_champions;
		private Sprite list_critters;
		private Sprite list_essences;
		private Sprite list_gem;
		private Sprite list_energy;
		private Sprite list_stone;
		private SimpleButton btn_close;
		private BitmapBase mc_arrowTop;
		private BitmapBase mc_arrowBottom;

		/// <summary>
		/// Reads Count and the elements of every list on dropTableVo without null checks, so the VO
		/// and all of its lists must be non-null.
		/// </summary>
		public DropInfosPopUp(DropTableVO dropTableVo)
		{
			Name = "mc_dropInfos";

			BlockerAlpha = 0.925f;

			#region Background
			// Background of 1330 x 888. Its Width sizes the title and every section label, and its
			// Width and Height are used to centre mc_content near the end of the constructor.
			mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1330, 888, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			#endregion

			#region Title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			tf_title.Width = mc_background.Width;
			tf_title.Y = 78;
			tf_title.TextColor = (uint)0xEAECF6;
			tf_title.Filters = TextColors.DeepBlueShadowLarge;
			tf_title.StringID = "menu.adventure_loot_information";
			mc_content.AddChild(tf_title);
			#endregion

			#region Close button
			// Configured here but added to mc_content only after the scroll pane, so it is drawn
			// above the scrolling content.
			btn_close = new SimpleButton(UserInterface.Assets.commonButton.button_close, true);
			btn_close.Name = "btn_close";
			btn_close.Textfield.TextColor = (uint)0xA1BFFE;
			btn_close.SfxTouchEnd = "sfx_ui_back";
			btn_close.X = 1245;
			btn_close.Y = 84;
			#endregion

			#region Arrows
			// The same separator bitmap is used for both arrows. The top one is rotated 180 and
			// sits just above the pane, which starts at Y 190; the bottom one sits at Y 851, below
			// the mask's 650-pixel height.
			mc_arrowTop = new BitmapBase(UserInterface.Assets.menuGacha.gacha_separator);
			mc_arrowTop.Name = "mc_arrowTop";
			mc_arrowTop.X = 660;
			mc_arrowTop.Y = 165;
			mc_arrowTop.Center();
			mc_arrowTop.RotationZ = 180;
			mc_content.AddChild(mc_arrowTop);

			mc_arrowBottom = new BitmapBase(UserInterface.Assets.menuGacha.gacha_separator);
			mc_arrowBottom.Name = "mc_arrowBottom";
			mc_arrowBottom.Center();
			mc_arrowBottom.X = 660;
			mc_arrowBottom.Y = 851;
			mc_content.AddChild(mc_arrowBottom);
			#endregion

			// Running layout cursor in content coordinates. Each section tests yPos <= 20 to see
			// whether it is the first one placed: the first adds 40, and later sections add 165 to
			// clear the previous section's row of items.
			float yPos = 20;
			BitmapBase separatorBitmapBase;

			#region Scroller setup
			mc_scrollPane = new ScrollPaneBase();
			mc_scrollPane.Name = "mc_scrollPane";
			mc_scrollPane.ThrowMultiplier = 0;
			mc_scrollPane.ScrollHorizontally = false;
			mc_scrollPane.Y = 190;
			// Mask and bounds are existing children of the pane looked up by name; a missing child
			// makes the cast null and the next line throws. The mask is a 1280 x 650 viewport, and
			// the bounds (630 high, offset 20, transparent) are what ScrollPaneScrollHandler
			// measures against.
			Sprite scrollMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
			scrollMask.Y -= 0;
			scrollMask.Width = 1280;
			scrollMask.Height = 650;
			var mc_bounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite as DisplayObject;
			mc_bounds.Width = 1280;
			mc_bounds.Y = 20;
			mc_bounds.Height = 630;
			mc_bounds.Alpha = 0;
			mc_bounds.Visible = true;
			scrollMask.MouseChildren = false;
			scrollMask.MouseEnabled = false;
			// The resized mask is added to the pane again; in a Flash-style display list this puts
			// it above the pane's other children.
			mc_scrollPane.AddChild(scrollMask);
			// Runs on every scroll change. It is also called by hand at the end of the constructor
			// because no scroll has happened yet at that point.
			mc_scrollPane.Change = ScrollPaneScrollHandler;
			mc_content.AddChild(mc_scrollPane);
			#endregion

			if (dropTableVo.GearSetList.Count > 0)
			{
				// Content is only pre-offset by 20 when gear sets exist; ScrollPaneScrollHandler
				// may overwrite this for short content.
				mc_scrollPane.Content.Y = 20;

				// Transparent 1x1 rect at the content origin, so the measured Content.Height
				// includes the space above the first label.
				var zeroPoint = new Sprite();
				zeroPoint.Name = "zeroPoint";
				zeroPoint.Graphics.BeginFill(0xFF0000);
				zeroPoint.Graphics.DrawRect(0, 0, 1, 1);
				zeroPoint.Graphics.EndFill();
				zeroPoint.Alpha = 0;
				mc_scrollPane.Content.AddChild(zeroPoint);

				#region Gearsets
				// The title of the section
				tf_gearLabel = new TextBase();
				tf_gearLabel.Name = "tf_gearLabel";
				tf_gearLabel.FontName = "BebasNeue";
				tf_gearLabel.FontSize = 50;
				tf_gearLabel.Width = mc_background.Width;
				// Sits at yPos - 10 (10 for the first section), unlike later labels that sit at
				// yPos.
				tf_gearLabel.Y = yPos - 10;
				tf_gearLabel.TextColor = (uint)0x8AAEEA;
				tf_gearLabel.StringID = "menu.lootinfo_gear_set";
				mc_scrollPane.Content.AddChild(tf_gearLabel);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator1";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;

				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				// List of gearsets
				yPos += 110;
				list_gearSets = new Sprite();
				list_gearSets.Name = "list_gearSets";
				list_gearSets.Y = yPos;
				mc_scrollPane.Content.AddChild(list_gearSets);

				for (int i = 0; i < dropTableVo.GearSetList.Count; i++)
				{
					DropInfosGearSetItem item = new DropInfosGearSetItem(dropTableVo.GearSetList[i], false);
					item.Name = "item_" + i;
					// Two-column grid with X alternating 0/465 and Y rising 180 every two items;
					// for example, i = 3 gives X 465 and Y 180.
					item.X = (i % 2) * 465;
					item.Y = (i / 2) * 180;
					list_gearSets.AddChild(item);
					// Leaves yPos at the last row's top in content coordinates. For example, 3
					// gear sets give list Y 170 and a last item Y of 180, so yPos is 350 and the
					// next section adds 165 to reach 515.
					yPos = item.Y + list_gearSets.Y;
				}
				// A single gear set is placed at X 665; two or more columns start at 310.
				list_gearSets.X = dropTableVo.GearSetList.Count == 1 ? 665 : 310;
				#endregion
			}

			#region Champions
			if (dropTableVo.ChampionList.Count > 0)
			{
				// With no gear sets, yPos is still 20, so this section starts at 60 rather than
				// 185.
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_championLabel = new TextBase();
				tf_championLabel.Name = "tf_championLabel";
				tf_championLabel.FontName = "BebasNeue";
				tf_championLabel.FontSize = 50;
				tf_championLabel.Width = mc_background.Width;
				tf_championLabel.Y = yPos;
				tf_championLabel.TextColor = (uint)0x8AAEEA;
				tf_championLabel.StringID = "menu.champions_title";
				mc_scrollPane.Content.AddChild(tf_championLabel);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator2";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 190;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 160;
				list_champions = new Sprite();
				list_champions.Name = "list_champions";
				list_champions.Y = yPos;
				mc_scrollPane.Content.AddChild(list_champions);

				for (int i = 0; i < dropTableVo.ChampionList.Count; i++)
				{
					var item = new DropInfosChampionItem(dropTableVo.ChampionList[i], false);
					item.Name = "item_" + i;
					// One row with no wrapping, with items 230 apart. Because nothing updates yPos
					// inside this loop, yPos stays at the list's Y.
					item.X = i * 230;
					list_champions.AddChild(item);
				}

				// Centres the row on X 690 by subtracting half the span. With 3 items, 690 - 230 =
				// 460, so the items sit at 460, 690 and 920.
				list_champions.X = 690 - ((dropTableVo.ChampionList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region Critters
			if (dropTableVo.CritterList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_critterLabel = new TextBase();
				tf_critterLabel.Name = "tf_critterLabel";
				tf_critterLabel.FontName = "BebasNeue";
				tf_critterLabel.FontSize = 50;
				tf_critterLabel.Width = mc_background.Width;
				tf_critterLabel.Y = yPos;
				tf_critterLabel.TextColor = (uint)0x8AAEEA;
				tf_critterLabel.StringID = "menu.champions_title";
				mc_scrollPane.Content.AddChild(tf_critterLabel);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator3";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 160;
				list_critters = new Sprite();
				list_critters.Name = "list_critters";
				list_critters.Y = yPos;
				mc_scrollPane.Content.AddChild(list_critters);

				for (int i = 0; i < dropTableVo.CritterList.Count; i++)
				{
					// Critter entries are rendered with the champion item type and the same row
					// layout.
					var item = new DropInfosChampionItem(dropTableVo.CritterList[i], false);
					item.Name = "item_" + i;
					item.X = i * 230;
					list_critters.AddChild(item);
				}

				list_critters.X = 690 - ((dropTableVo.CritterList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region ChampionShards
			if (dropTableVo.ChampionShardsList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_championLabel = new TextBase();
				tf_championLabel.Name = "tf_championLabel";
				tf_championLabel.FontName = "BebasNeue";
				tf_championLabel.FontSize = 50;
				tf_championLabel.Width = mc_background.Width;
				tf_championLabel.Y = yPos;
				tf_championLabel.TextColor = (uint)0x8AAEEA;
				tf_championLabel.StringID = "menu.summon_lottery_champion_title";
				mc_scrollPane.Content.AddChild(tf_championLabel);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator2";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 190;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				// The list is placed 140 below the separator here, against 160 in the two sections
				// above.
				yPos += 140;
				list_champions = new Sprite();
				list_champions.Name = "list_champions";
				list_champions.Y = yPos;
				mc_scrollPane.Content.AddChild(list_champions);

				for (int i = 0; i < dropTableVo.ChampionShardsList.Count; i++)
				{
					var item = new DropInfosChampionShardsItem(dropTableVo.ChampionShardsList[i], false);
					item.Name = "item_" + i;
					item.X = i * 230;
					list_champions.AddChild(item);
				}

				list_champions.X = 690 - ((dropTableVo.ChampionShardsList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region Essences
			if (dropTableVo.EssenceList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_essence = new TextBase();
				tf_essence.Name = "tf_essence";
				tf_essence.FontName = "BebasNeue";
				tf_essence.FontSize = 50;
				tf_essence.Width = mc_background.Width;
				tf_essence.Y = yPos;
				tf_essence.TextColor = (uint)0x8AAEEA;
				tf_essence.StringID = "menu.common_currency_category_ascension_elixirs";
				mc_scrollPane.Content.AddChild(tf_essence);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator4";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 110;
				list_essences = new Sprite();
				list_essences.Name = "list_essences";
				list_essences.Y = yPos;
				mc_scrollPane.Content.AddChild(list_essences);

				for (int i = 0; i < dropTableVo.EssenceList.Count; i++)
				{
					DropInfoEssenceItem item = new DropInfoEssenceItem(dropTableVo.EssenceList[i]);
					item.Name = "item_" + i;
					item.X = i * 230;
					list_essences.AddChild(item);
				}

				// Essence and later rows centre on 665 instead of 690. For example, 2 items give
				// 665 - 115 = 550, placing them at 550 and 780.
				list_essences.X = 665 - ((dropTableVo.EssenceList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region Stones
			if (dropTableVo.StoneList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_stone = new TextBase();
				tf_stone.Name = "tf_stone";
				tf_stone.FontName = "BebasNeue";
				tf_stone.FontSize = 50;
				tf_stone.Width = mc_background.Width;
				tf_stone.Y = yPos;
				tf_stone.TextColor = (uint)0x8AAEEA;
				// The title is legendary if any entry is exactly "LegendaryStone"; every other mix
				// of stones, including elemental ones, gets the rare title.
				if (dropTableVo.StoneList.Contains("LegendaryStone"))
				{
					tf_stone.StringID = "menu.common_currency_disc_legendary";
				}
				else
				{
					tf_stone.StringID = "menu.common_currency_disc_rare";
				}
				mc_scrollPane.Content.AddChild(tf_stone);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator5";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 110;
				list_stone = new Sprite();
				list_stone.Name = "list_stone";
				list_stone.Y = yPos;
				mc_scrollPane.Content.AddChild(list_stone);

				for (int i = 0; i < dropTableVo.StoneList.Count; i++)
				{
					var item = new DropInfoCurrencyItem(dropTableVo.StoneList[i]);
					item.Name = "item_" + i;
					item.X = i * 230;
					// Maps the stone's string name to a RewardType. Names that match no case and
					// do not contain "Shard" keep whatever RewardType DropInfoCurrencyItem starts
					// with.
					switch (dropTableVo.StoneList[i])
					{
						case "SummoningStone":
							item.RewardType = RewardType.SummoningStone;
							break;
						case "RareStone":
							item.RewardType = RewardType.RareStone;
							break;
						case "LegendaryStone":
							item.RewardType = RewardType.LegendaryStone;
							break;
						case "FireStone":
							item.RewardType = RewardType.FireStone;
							break;
						case "WaterStone":
							item.RewardType = RewardType.WaterStone;
							break;
						case "NatureStone":
							item.RewardType = RewardType.NatureStone;
							break;
						case "LightDarkStone":
							item.RewardType = RewardType.LightDarkStone;
							break;
						default:
							if (dropTableVo.StoneList[i].Contains("Shard"))
							{
								item.RewardType = RewardType.Shard;
							}
							break;
					}
					list_stone.AddChild(item);
				}

				list_stone.X = 665 - ((dropTableVo.StoneList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region Energy
			if (dropTableVo.EnergyList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_energy = new TextBase();
				tf_energy.Name = "tf_energy";
				tf_energy.FontName = "BebasNeue";
				tf_energy.FontSize = 50;
				tf_energy.Width = mc_background.Width;
				tf_energy.Y = yPos;
				tf_energy.TextColor = (uint)0x8AAEEA;
				// The section title comes from the currency lookup rather than a fixed menu key,
				// as does the gem title below.
				tf_energy.StringID = CurrencyData.GetCurrencyLocId("Energy");
				mc_scrollPane.Content.AddChild(tf_energy);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator6";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 110;
				list_energy = new Sprite();
				list_energy.Name = "list_energy";
				list_energy.Y = yPos;
				mc_scrollPane.Content.AddChild(list_energy);

				for (int i = 0; i < dropTableVo.EnergyList.Count; i++)
				{
					var item = new DropInfoCurrencyItem(dropTableVo.EnergyList[i]);
					item.Name = "item_" + i;
					item.X = i * 230;
					// Every energy entry is tagged Energy, whatever its string.
					item.RewardType = RewardType.Energy;
					list_energy.AddChild(item);
				}

				list_energy.X = 665 - ((dropTableVo.EnergyList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			#region Gems
			if (dropTableVo.GemList.Count > 0)
			{
				yPos += yPos <= 20 ? 40 : 165;

				// The title of the section
				tf_gem = new TextBase();
				tf_gem.Name = "tf_gem";
				tf_gem.FontName = "BebasNeue";
				tf_gem.FontSize = 50;
				tf_gem.Width = mc_background.Width;
				tf_gem.Y = yPos;
				tf_gem.TextColor = (uint)0x8AAEEA;
				tf_gem.StringID = CurrencyData.GetCurrencyLocId("Hard");
				mc_scrollPane.Content.AddChild(tf_gem);

				yPos += 40;
				separatorBitmapBase = new BitmapBase(UserInterface.Assets.menuLeaderboards.leaderboard_separator);
				separatorBitmapBase.Name = "mc_separator7";
				separatorBitmapBase.Width = 1100;
				separatorBitmapBase.X = 120;
				separatorBitmapBase.Y = yPos;
				mc_scrollPane.Content.AddChild(separatorBitmapBase);

				yPos += 110;
				list_gem = new Sprite();
				list_gem.Name = "list_gem";
				list_gem.Y = yPos;
				mc_scrollPane.Content.AddChild(list_gem);

				for (int i = 0; i < dropTableVo.GemList.Count; i++)
				{
					var item = new DropInfoCurrencyItem(dropTableVo.GemList[i]);
					item.Name = "item_" + i;
					item.X = i * 230;
					// Only gem icons are shrunk to 0.8 and shifted to (-53, -58) inside their
					// item.
					item.AssetIcon.ScaleX = 0.8f;
					item.AssetIcon.ScaleY = 0.8f;
					item.AssetIcon.X = -53;
					item.AssetIcon.Y = -58;
					item.RewardType = RewardType.Hard;
					list_gem.AddChild(item);
				}

				list_gem.X = 665 - ((dropTableVo.GemList.Count - 1) * 230) * 0.5f;
			}
			#endregion

			//Position pivot in center
			mc_content.X = Global.Master.Center.X - mc_background.Width * 0.5f;
			mc_content.Y = Global.Master.Center.Y - mc_background.Height * 0.5f + 30;

			// Added last so the close button is drawn above the arrows and the scroll pane.
			mc_content.AddChild(btn_close);
			// The sender is unused, so null is passed; this sets the initial arrow, lock and
			// offset state from the finished layout.
			ScrollPaneScrollHandler(null);
		}


		/// <summary>
		/// Must stay paired with UnregisterEventListeners so the close handler is removed exactly
		/// as it was added.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_close.TouchEnd += TouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_close.TouchEnd -= TouchEndHandler;
		}

		/// <summary>
		/// Compares the content's height with the 630-pixel bounds to decide between locked,
		/// centred content and scrollable content with arrows.
		/// </summary>
		private void ScrollPaneScrollHandler(object sender)
		{
			// Looks the bounds child up by name on every call instead of keeping the reference
			// from the constructor.
			var mc_bounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite as DisplayObject;

			// Content up to 645 high (630 + 15 tolerance) counts as fitting: both arrows are
			// hidden and scrolling is locked.
			if (mc_scrollPane.Content.Height <= mc_bounds.Height + 15)
			{
				mc_arrowTop.Visible = false;
				mc_arrowBottom.Visible = false;

				mc_scrollPane.IsLocked = true;

				// Content under 450 high is pushed down by half the spare space after a 180
				// allowance. For example, a height of 250 gives (630 - 430) / 2 = 100 for
				// Content.Y.
				if (mc_scrollPane.Content.Height + 180 < mc_bounds.Height)
				{
					var yPos = mc_bounds.Height - (mc_scrollPane.Content.Height + 180);
					yPos *= 0.5f;
					mc_scrollPane.Content.Y = yPos;
				}
			}
			else
			{
				// How far the content can scroll up. For example, a height of 1000 gives a diff of
				// 370.
				var diff = mc_scrollPane.Content.Height - mc_bounds.Height;

				// The top arrow appears once the content has moved up more than 5 pixels. The
				// bottom arrow shows while Y is above -diff + 5 (-365 in the example), so it hides
				// within 5 pixels of the end.
				mc_arrowTop.Visible = mc_scrollPane.Content.Y < -5;
				mc_arrowBottom.Visible = mc_scrollPane.Content.Y > -diff + 5;
			}
		}

		/// <summary>
		/// Closes by detaching the pop-up from its parent; if it is already detached, nothing
		/// happens.
		/// </summary>
		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (Parent != null)
			{
				Parent.RemoveChild(this);
			}
		}
	}
}
