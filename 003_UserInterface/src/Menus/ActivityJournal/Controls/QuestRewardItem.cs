/*
 * Shows one quest reward as an icon with a formatted amount beside it. Assigning RewardVO rebuilds
 * the display straight away. RefreshDisplay picks a bundled bitmap from the reward type, and for
 * some types also from the Id. Types without a case load a PNG from IconPath instead. The amount
 * text is then placed relative to that icon.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	public class QuestRewardItem : Sprite
	{
		private RewardVO _rewardVO;

		private Sprite mc_icon;

		private TextBase tf_amount;

		public RewardVO RewardVO
		{
			get
			{
				return _rewardVO;
			}
			set
			{
				// RefreshDisplay reads Type, Id and Amount from this value, so the object assigned
				// here must not be null.
				_rewardVO = value;
				RefreshDisplay();
			}
		}

		public TextBase AmountField
		{
			get
			{
				return tf_amount;
			}
			set
			{
				tf_amount = value;
			}
		}

		public QuestRewardItem()
		{
			mc_icon = new Sprite();
			mc_icon.Name = "mc_icon";
			mc_icon.Y = 15f;
			AddChild(mc_icon);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.Width = 80f;
			tf_amount.Height = 50f;
			tf_amount.Y = -10f;
			tf_amount.FontName = "BebasNeue";
			tf_amount.FontSize = 50;
			tf_amount.TextColor = 15396086u;
			tf_amount.UseDefaultShadow = false;
			tf_amount.IsUpperCase = false;
			tf_amount.Align = TextFormatAlign.Left;
			tf_amount.VAlign = TextFormatVAlign.Center;
			tf_amount.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
			};
			AddChild(tf_amount);
		}

		/// <summary>
		/// Bounds are a fixed rectangle rather than measured from the children, so layout stays the
		/// same whatever icon or amount is shown.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(-50f, -30f, 150f, 200f);
		}

		private void RefreshDisplay()
		{
			// Clears the previous bitmap so that repeated RewardVO assignments replace the icon
			// instead of stacking new ones on top.
			mc_icon.RemoveAllChildren();
			BitmapBase bitmapBase;
			switch (_rewardVO.Type)
			{
			case RewardType.Energy:
				// Energy rewards share one type; only the exact Id "EnergyPVP" selects the PVP
				// artwork.
				if (_rewardVO.Id == "EnergyPVP")
				{
					bitmapBase = new BitmapBase(Assets._loaded.EnergyPVP);
				}
				else
				{
					bitmapBase = new BitmapBase(Assets._loaded.Energy);
				}
				break;
			case RewardType.Hard:
				bitmapBase = new BitmapBase(Assets._loaded.Hard);
				break;
			case RewardType.Soft:
				bitmapBase = new BitmapBase(Assets._loaded.Soft);
				break;
			case RewardType.PlayerXP:
				bitmapBase = new BitmapBase(Assets._loaded.icon_xp);
				break;
			case RewardType.RareStone:
				bitmapBase = new BitmapBase(Assets._loaded.RareStone);
				break;
			case RewardType.LightDarkStone:
				bitmapBase = new BitmapBase(Assets._loaded.LightDarkStone);
				break;
			case RewardType.Shard:
				// Any shard Id other than "LegendaryShard" falls back to the RareShard artwork.
				if (_rewardVO.Id == "RareShard")
				{
					bitmapBase = new BitmapBase(Assets._loaded.RareShard);
				}
				else if (_rewardVO.Id == "LegendaryShard")
				{
					bitmapBase = new BitmapBase(Assets._loaded.LegendaryShard);
				}
				else
				{
					bitmapBase = new BitmapBase(Assets._loaded.RareShard);
				}
				break;
			default:
				// Other reward types build a relative file path from IconPath.
				bitmapBase = new BitmapBase("./Menus/assets/png/_loaded/" + _rewardVO.IconPath);
				break;
			}
			// Every icon is forced to 100x100 and centered, so the origin of mc_icon is the icon's
			// center.
			bitmapBase.Width = 100f;
			bitmapBase.Height = 100f;
			bitmapBase.Center();
			mc_icon.AddChild(bitmapBase);
			tf_amount.Text = TextUtilities.FormatNumber(_rewardVO.Amount, 3, 2, 2);
			// Runs after the new bitmap is added, because the alignment is computed against
			// mc_icon.
			PositionUtilities.AlignTextWithIcon(tf_amount, mc_icon, 2f, true, 0f);
		}
	}
}
