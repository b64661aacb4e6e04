/*
 * Builds one row of an arena opponent list and fills it from an opponent record. The constructor
 * lays out the background, a reward panel with the PVP token count, a trophy score, level text
 * with a battle rating, the player name, an avatar, a dimming overlay for defeated opponents and a
 * battle button. Assigning OpponentVO repaints the row, and a touch on the button passes that
 * opponent to StartBattleMethod. Touch handlers are attached when the row joins a stage and
 * detached when it leaves. The IFastAccess members read and write fields by numeric token, with
 * tokens looked up from type and member names.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls;

/// <summary>
/// The row reports its bounds through BoundsRect and exposes its fields to the fast-access layer
/// through the IFastAccess members below.
/// </summary>
public class ArenaAttackItem : Sprite, IFastAccess
{
	/// <summary>
	/// Signature of the callback that receives the opponent whose battle button was touched.
	/// </summary>
	public delegate void StartBattleDelegate(AsyncOpponentVO vo);

	/// <summary>
	/// Stage cached on add, so the removal handler unsubscribes from the same stage it subscribed
	/// to.
	/// </summary>
	private Stage _stage;

	private AsyncOpponentVO _opponentVO;

	private int _pvpTokens;

	private Sprite mc_defeated;

	private BitmapBase mc_repChampion;

	private TextBase tf_playerName;

	private TextBase tf_level;

	private CurrencyIcon mc_trophies;

	private TextBase tf_trophies;

	private Sprite mc_rewardHolder;

	private CurrencyIcon mc_pvpTokens;

	private TextBase tf_pvpTokens;

	private PurchaseButton2 btn_battle;

	private BattleRating mc_battleRating;

	/// <summary>
	/// Name-to-token map shared by all instances, built on the first ResolveFastToken call.
	/// </summary>
	private static Dictionary<FastTokenKey, int> __FastAccessMap;

	public AsyncOpponentVO OpponentVO
	{
		get
		{
			return _opponentVO;
		}
		set
		{
			// Only the setter triggers a repaint; fast-access token 2 writes this field without
			// repainting, while token 15 goes through this setter.
			_opponentVO = value;
			// A null opponent leaves the row showing whatever it showed before, because
			// RefreshData does nothing on null.
			RefreshData();
		}
	}

	public int PvpTokens
	{
		get
		{
			return _pvpTokens;
		}
		set
		{
			// Only the label is updated here; the count is not checked against the opponent's
			// defeated state.
			_pvpTokens = value;
			tf_pvpTokens.Text = _pvpTokens.ToString();
		}
	}

	/// <summary>
	/// Cleared whenever the row leaves the stage, so the owner has to assign it again after adding
	/// the row back.
	/// </summary>
	public StartBattleDelegate StartBattleMethod { get; set; }

	/// <summary>
	/// Taken from the background bitmap in the constructor and returned unchanged by
	/// UpdateLocalBounds.
	/// </summary>
	public Rectangle BoundsRect { get; protected set; }

	public ArenaAttackItem()
	{
		BitmapBase bitmapBase = new BitmapBase(menuLeaderboards.leaderboard_frame_normal);
		bitmapBase.Name = "mc_background";
		AddChild((DisplayObject)(object)bitmapBase);
		mc_rewardHolder = new Sprite();
		mc_rewardHolder.Name = "mc_rewardHolder";
		AddChild((DisplayObject)(object)mc_rewardHolder);
		BitmapBase bitmapBase2 = new BitmapBase(menuArena.arena_bg_reward);
		bitmapBase2.Name = "mc_rewardFrame";
		bitmapBase2.X = 690f;
		bitmapBase2.Y = 17f;
		mc_rewardHolder.AddChild((DisplayObject)(object)bitmapBase2);
		tf_pvpTokens = new TextBase();
		tf_pvpTokens.Name = "tf_pvpTokens";
		tf_pvpTokens.X = 806f;
		tf_pvpTokens.Y = 64f;
		tf_pvpTokens.FontName = "BebasNeue";
		tf_pvpTokens.FontSize = 50;
		tf_pvpTokens.TextColor = 8950472u;
		tf_pvpTokens.UseDefaultShadow = false;
		tf_pvpTokens.Align = TextFormatAlign.Left;
		tf_pvpTokens.Width = 166f;
		mc_rewardHolder.AddChild((DisplayObject)(object)tf_pvpTokens);
		mc_pvpTokens = new CurrencyIcon("Pvp", new Rectangle(-50f, -50f, 100f, 100f));
		mc_pvpTokens.Name = "mc_pvpTokens";
		mc_pvpTokens.X = 762f;
		mc_pvpTokens.Y = 62f;
		mc_rewardHolder.AddChild((DisplayObject)(object)mc_pvpTokens);
		tf_trophies = new TextBase();
		tf_trophies.Name = "tf_trophies";
		tf_trophies.X = 556f;
		tf_trophies.Y = 64f;
		tf_trophies.FontName = "BebasNeue";
		tf_trophies.FontSize = 50;
		tf_trophies.TextColor = 15396086u;
		tf_trophies.Align = TextFormatAlign.Left;
		AddChild((DisplayObject)(object)tf_trophies);
		mc_trophies = new CurrencyIcon(new Rectangle(-75f, -75f, 150f, 150f));
		mc_trophies.Name = "mc_trophies";
		mc_trophies.X = 504f;
		mc_trophies.Y = 58f;
		mc_trophies.IconPath = "currencies/Pvp/AsyncPVPTrophy.png";
		AddChild((DisplayObject)(object)mc_trophies);
		tf_level = new TextBase();
		tf_level.Name = "tf_level";
		tf_level.X = 166f;
		tf_level.Y = 84f;
		tf_level.FontName = "Roboto";
		tf_level.FontSize = 30;
		tf_level.TextColor = 8950472u;
		tf_level.Width = 280f;
		// Level text is right-aligned only when the current language is Modern Standard Arabic;
		// every other language uses left alignment.
		tf_level.Align = ((LocalizationManager.CurrentLanguage.LanguageCode != LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Left : TextFormatAlign.Right);
		tf_level.UseDefaultShadow = false;
		tf_level.IsUpperCase = false;
		AddChild((DisplayObject)(object)tf_level);
		mc_battleRating = new BattleRating();
		mc_battleRating.Name = "mc_battleRating";
		// One chained assignment scales both axes to 0.6.
		mc_battleRating.ScaleX = (mc_battleRating.ScaleY = 0.6f);
		mc_battleRating.X = 260f;
		mc_battleRating.Y = 69f;
		AddChild((DisplayObject)(object)mc_battleRating);
		tf_playerName = new TextBase();
		tf_playerName.Name = "tf_playerName";
		tf_playerName.X = 164f;
		tf_playerName.Y = 47f;
		tf_playerName.FontName = "BebasNeue";
		tf_playerName.FontSize = 50;
		tf_playerName.TextColor = 15396086u;
		tf_playerName.Width = 280f;
		tf_playerName.Align = TextFormatAlign.Left;
		tf_playerName.UseDefaultShadow = false;
		tf_playerName.IsUpperCase = true;
		AddChild((DisplayObject)(object)tf_playerName);
		Sprite sprite = global::UserInterface.Utilities.Draw.DrawRectangle(0f, 0f, 125f, 125f, 6651329u);
		sprite.Name = "mc_repChampionBg";
		AddChild((DisplayObject)(object)sprite);
		mc_repChampion = new BitmapBase();
		mc_repChampion.Name = "mc_repChampion";
		mc_repChampion.Width = 116f;
		mc_repChampion.Height = 116f;
		mc_repChampion.X = 5f;
		mc_repChampion.Y = 5f;
		AddChild((DisplayObject)(object)mc_repChampion);
		// The overlay matches the background's size and is added after the texts and avatar, so it
		// dims them; the battle button is added later still and stays above it.
		mc_defeated = global::UserInterface.Utilities.Draw.DrawRectangle(bitmapBase.Width, bitmapBase.Height, 2436705u);
		mc_defeated.Name = "mc_defeated";
		mc_defeated.Alpha = 0.4f;
		mc_defeated.Visible = false;
		AddChild((DisplayObject)(object)mc_defeated);
		btn_battle = new PurchaseButton2(70, 70);
		btn_battle.Name = "btn_action";
		btn_battle.X = 924f;
		btn_battle.Y = 20f;
		btn_battle.AssetBackground.ScaleX = 0.7f;
		btn_battle.AssetBackground.ScaleY = 0.7f;
		btn_battle.HeightBoundRatio = 0.74f;
		// Called after HeightBoundRatio changes so the button's bounds use the new ratio.
		btn_battle.ResetBound();
		btn_battle.CostAsset.Y = (btn_battle.LabelAsset.Y = 45f);
		btn_battle.LabelFontSize = 50;
		btn_battle.CostFontSize = 50;
		btn_battle.CurrencyId = "EnergyPVP";
		btn_battle.Label = LocalizationManager.FromStringID("menu.common_btn_battle");
		AddChild((DisplayObject)(object)btn_battle);
		// Each battle costs one unit of the currency set as CurrencyId above.
		btn_battle.Cost = 1f;
		// Bounds come from the background alone, measured in this row's own coordinate space, so
		// children outside the background, such as the button, do not enlarge the row's reported
		// bounds.
		BoundsRect = bitmapBase.GetBounds((DisplayObject)(object)this);
		this.AddedToStage += AddedToStageHandler;
		this.RemovedFromStage += RemovedFromStageHandler;
	}

	/// <summary>
	/// Touch handlers are attached here rather than in the constructor, because the stage is only
	/// known once the row has been added to it.
	/// </summary>
	private void AddedToStageHandler(object sender, EventArgs e)
	{
		_stage = this.Stage;
		((InteractiveObject)btn_battle).TouchEnd += ActionTouchEndHandler;
		((InteractiveObject)_stage).CaptureTouchEnd += StageCaptureTouchEndHandler;
	}

	private void RemovedFromStageHandler(object sender, EventArgs e)
	{
		((InteractiveObject)_stage).CaptureTouchEnd -= StageCaptureTouchEndHandler;
		((InteractiveObject)btn_battle).TouchEnd -= ActionTouchEndHandler;
		// Dropping the stage and callback means a detached row holds no references to them.
		_stage = null;
		StartBattleMethod = null;
	}

	/// <summary>
	/// The row reports the fixed background rectangle instead of bounds computed from its children.
	/// </summary>
	public override Rectangle UpdateLocalBounds()
	{
		return BoundsRect;
	}

	private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		// Sends the opponent currently shown; with no callback assigned the touch does nothing.
		StartBattleMethod?.Invoke(OpponentVO);
	}

	/// <summary>
	/// Any touch ending anywhere on the stage, seen in the capture phase, sends a touch-cancel out
	/// to the battle button.
	/// </summary>
	private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		((InteractiveObject)btn_battle).DispatchTouchOut(new TouchEventArgs(TouchEventArgs.TouchType.e_TouchCancel));
	}

	private void RefreshData()
	{
		if (_opponentVO != null)
		{
			// Avatars are read from the "./_loaded/" folder; if the opponent's own avatar file is
			// missing, FakeAvatarPath is loaded instead.
			if (((BitmapBase)mc_repChampion).Exists("./_loaded/" + _opponentVO.AvatarPath))
			{
				((BitmapBase)mc_repChampion).LoadBitmap("./_loaded/" + _opponentVO.AvatarPath);
				// Size is reapplied after each load so the avatar fills the 116 by 116 area inset
				// 5 units inside the 125 by 125 backing square.
				mc_repChampion.Width = 116f;
				mc_repChampion.Height = 116f;
			}
			else
			{
				((BitmapBase)mc_repChampion).LoadBitmap("./_loaded/" + _opponentVO.FakeAvatarPath);
				mc_repChampion.Width = 116f;
				mc_repChampion.Height = 116f;
			}
			tf_level.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + _opponentVO.Level;
			// The rating icon follows the level text with a 15-unit gap; with X 166 and a text
			// width of 100 it lands at 281.
			mc_battleRating.X = tf_level.X + tf_level.TextWidth + 15f;
			mc_battleRating.BattleRatingAmount = _opponentVO.BattleRating;
			tf_playerName.Text = LocalizationManager.ApplyIdealFont(_opponentVO.PlayerName);
			tf_trophies.Text = _opponentVO.Score.ToString();
			// Both branches set every flag, so a row reused for another opponent does not keep the
			// previous opponent's defeated state.
			if (_opponentVO.IsDefeated)
			{
				btn_battle.LabelID = "menu.arena_opponent_defeated";
				btn_battle.MouseEnabled = false;
				mc_rewardHolder.Visible = false;
				mc_defeated.Visible = true;
			}
			else
			{
				btn_battle.LabelID = "menu.common_btn_battle";
				btn_battle.MouseEnabled = true;
				mc_rewardHolder.Visible = true;
				mc_defeated.Visible = false;
			}
			// Applies the new label and enabled state to the button's display.
			btn_battle.RefreshDisplay();
		}
	}

	/// <summary>
	/// A nonzero level hands the call on with level reduced by one; only level zero is handled by
	/// this type's own switch.
	/// </summary>
	void IFastAccess.SetFastValue(int token, int level, object value)
	{
		if (level != 0)
		{
			__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			return;
		}
		switch (token)
		{
		default:
			// Tokens outside 1 to 18 are rejected with FastAccessException.
			throw new FastAccessException(token);
		case 1:
			_stage = (Stage)value;
			break;
		case 2:
			_opponentVO = (AsyncOpponentVO)value;
			break;
		case 3:
			_pvpTokens = (int)value;
			break;
		case 4:
			mc_defeated = (Sprite)value;
			break;
		case 5:
			mc_repChampion = (BitmapBase)value;
			break;
		case 6:
			tf_playerName = (TextBase)value;
			break;
		case 7:
			tf_level = (TextBase)value;
			break;
		case 8:
			mc_trophies = (CurrencyIcon)value;
			break;
		case 9:
			tf_trophies = (TextBase)value;
			break;
		case 10:
			mc_rewardHolder = (Sprite)value;
			break;
		case 11:
			mc_pvpTokens = (CurrencyIcon)value;
			break;
		case 12:
			tf_pvpTokens = (TextBase)value;
			break;
		case 13:
			btn_battle = (PurchaseButton2)value;
			break;
		case 14:
			mc_battleRating = (BattleRating)value;
			break;
		case 15:
			// Unlike token 2, this runs the property setter and repaints the row.
			OpponentVO = (AsyncOpponentVO)value;
			break;
		case 16:
			// Unlike token 3, this also updates the token count label.
			PvpTokens = (int)value;
			break;
		case 17:
			StartBattleMethod = (StartBattleDelegate)value;
			break;
		case 18:
			BoundsRect = (Rectangle)value;
			break;
		}
	}

	/// <summary>
	/// Mirrors SetFastValue: a nonzero level is handed on with level minus one, and level zero maps
	/// tokens 1 to 18 to the same members.
	/// </summary>
	object IFastAccess.GetFastValue(int token, int level)
	{
		if (level != 0)
		{
			return __n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		return token switch
		{
			1 => _stage, 
			2 => _opponentVO, 
			3 => _pvpTokens, 
			4 => mc_defeated, 
			5 => mc_repChampion, 
			6 => tf_playerName, 
			7 => tf_level, 
			8 => mc_trophies, 
			9 => tf_trophies, 
			10 => mc_rewardHolder, 
			11 => mc_pvpTokens, 
			12 => tf_pvpTokens, 
			13 => btn_battle, 
			14 => mc_battleRating, 
			15 => OpponentVO, 
			16 => PvpTokens, 
			17 => StartBattleMethod, 
			18 => BoundsRect, 
			_ => throw new FastAccessException(token), 
		};
	}

	/// <summary>
	/// Synchronized on a static method locks on the type, so concurrent first calls build the
	/// shared map only once.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
	{
		if (__FastAccessMap == null)
		{
			// Capacity 18 matches the number of entries, one per token from 1 to 18.
			__FastAccessMap = new Dictionary<FastTokenKey, int>(18)
			{
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "_stage")] = 1,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "_opponentVO")] = 2,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "_pvpTokens")] = 3,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_defeated")] = 4,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_repChampion")] = 5,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "tf_playerName")] = 6,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "tf_level")] = 7,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_trophies")] = 8,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "tf_trophies")] = 9,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_rewardHolder")] = 10,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_pvpTokens")] = 11,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "tf_pvpTokens")] = 12,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "btn_battle")] = 13,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "mc_battleRating")] = 14,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "OpponentVO")] = 15,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "PvpTokens")] = 16,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "StartBattleMethod")] = 17,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaAttackItem", "BoundsRect")] = 18
			};
		}
		if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
		{
			// Names not declared by this type are resolved by Sprite, one level further up.
			return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
		}
		// The level is packed into the bits from 24 upward; token 13 at level 2 gives 13 | (2 <<
		// 24) = 33554445.
		return value | (level << 24);
	}
}
