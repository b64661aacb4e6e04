/*
 * Builds a gacha panel for one champion: portrait, name, bracketed type label, element icon, star
 * tier and a scrolling list of four base stats. Assigning ChampionVO stores it in the portrait,
 * which is the only place it is kept, and then calls RefreshData to fill the labels and stars and
 * to size the stat list. The list fills each row through StatsItemDataHandler, which turns the row
 * index into a stat type from _shownStats and reads that stat from the same champion. The list and
 * button handlers are attached and detached in the register and unregister overrides.
 */
namespace UserInterface.Menus.Gacha.Controls
{
  using static Game.Stats;
  using Ixtarex.Engine;
  using Ixtarex.Engine.UI.Controls;
  using Ixtarex.Engine.UI.Controls.List;
  using Ixtarex.Engine.UI.Flash.Display;
  using Ixtarex.Engine.UI.Flash.Filters;
  using Ixtarex.Engine.UI.Flash.Geom;
  using Ixtarex.Engine.UI.Flash.Text;
  using System.Collections.Generic;
  using UserInterface.Assets;
  using UserInterface.Bridges.PlayerProfile.VO;
  using UserInterface.Components;
  using UserInterface.Controls.ChampionPortraitItem;
  using UserInterface.Controls.CommonButtons;
  using UserInterface.Controls.CommonMisc;
  using UserInterface.Controls.StarComponent;
  using UserInterface.Managers;
  using UserInterface.Utilities;
  using Ixtarex.Engine.UI.Flash;

  public class GachaChampionStats : ContainerBase
  {
    /// <summary>
    /// Row order comes from this list, and StatsItemDataHandler picks each row's modifier by index,
    /// so reordering or inserting stats changes which modifier each stat gets.
    /// </summary>
    private List<Type> _shownStats = new List<Type>();
    private NineSliceBase mc_background;
    private BitmapBase mc_glow;
    private ChampionPortraitItem mc_championPortrait;
    private TextBase tf_name;
    private TextBase tf_type;
    private ElementIcon mc_element;
    private LinearStarComponent cmp_tier;
    private ScrollableListBase list_stats;
    private SimpleButton btn_rating;

    public ChampionVO ChampionVO
    {
      get
      {
        // There is no separate field: the portrait's ChampionVO is the panel's champion.
        return this.mc_championPortrait.ChampionVO;
      }
      set
      {
        // An assignment equal to the current value by == returns early, so no refresh runs.
        if (this.mc_championPortrait.ChampionVO == value)
          return;
        this.mc_championPortrait.ChampionVO = value;
        this.RefreshData();
      }
    }

    public GachaChampionStats()
    {
      this._shownStats.Add(Type.Health);
      this._shownStats.Add(Type.MagicAttack);
      this._shownStats.Add(Type.MagicDefence);
      this._shownStats.Add(Type.PhysicalDefence);
      this.mc_background = new NineSliceBase(menuGacha.gacha_info_bg, 1360f, 760f, 2f);
      this.mc_background.Name = "mc_background";
      this.AddChild(this.mc_background);
      this.mc_glow = new BitmapBase(commonMisc.line_glow);
      this.mc_glow.Name = "mc_glow";
      this.mc_glow.X = 50f;
      this.mc_glow.Y = -89f;
      this.mc_glow.ScaleX = 1.2f;
      Colorize.Tint(this.mc_glow, 12874727U, 100);
      this.mc_glow.Alpha = 0.5f;
      this.AddChild(this.mc_glow);
      this.cmp_tier = new LinearStarComponent(61f, true, false);
      this.cmp_tier.Name = "cmp_tier";
      this.cmp_tier.X = 510f;
      this.cmp_tier.Y = 235f;
      // Children added to mc_content draw above the background and glow, because mc_content is
      // added to this container last, at the end of the constructor.
      this.mc_content.AddChild(this.cmp_tier);
      this.mc_element = new ElementIcon();
      this.mc_element.Name = "mc_element";
      this.mc_element.X = 425f;
      this.mc_element.Y = 248f;
      this.mc_content.AddChild(this.mc_element);
      Rectangle rect = new Rectangle(0.0f, 0.0f, 600f, 425f);
      // Each row is created as a GachaChampionStatItem, which is the type StatsItemDataHandler
      // casts its display item to.
      this.list_stats = new ScrollableListBase(ListStrategies.Vertical, typeof (GachaChampionStatItem), rect, new Rectangle?(rect), 1f, 1, 12f, 27f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_stats.Name = "list_stats";
      this.list_stats.X = 380f;
      this.list_stats.Y = 332f;
      this.list_stats.AddMask();
      this.mc_content.AddChild(this.list_stats);
      this.tf_type = new TextBase();
      this.tf_type.Name = "tf_type";
      this.tf_type.X = 380f;
      this.tf_type.Y = 142f;
      this.tf_type.FontName = "BebasNeue";
      this.tf_type.FontSize = 50;
      this.tf_type.TextColor = 15396086U;
      this.tf_type.Width = 350f;
      // Arabic text is aligned right. Every other language is aligned left.
      this.tf_type.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
      this.tf_type.IsUpperCase = true;
      this.tf_type.UseDefaultShadow = false;
      this.mc_content.AddChild(this.tf_type);
      this.tf_name = new TextBase();
      this.tf_name.Name = "tf_name";
      this.tf_name.X = 380f;
      this.tf_name.Y = 126f;
      this.tf_name.FontName = "BebasNeue";
      this.tf_name.FontSize = 100;
      this.tf_name.TextColor = 15396086U;
      this.tf_name.Width = 610f;
      this.tf_name.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
      this.tf_name.IsUpperCase = true;
      this.tf_name.UseDefaultShadow = false;
      this.mc_content.AddChild(this.tf_name);
      this.mc_championPortrait = new ChampionPortraitItem();
      this.mc_championPortrait.Name = "mc_champion";
      this.mc_championPortrait.X = 230f;
      this.mc_championPortrait.Y = 235f;
      this.mc_championPortrait.ScaleX = 1.25f;
      this.mc_championPortrait.ScaleY = 1.25f;
      this.mc_championPortrait.UseTapEvent = true;
      this.mc_content.AddChild(this.mc_championPortrait);
      this.btn_rating = new SimpleButton(commonButton.btn_large);
      this.btn_rating.Name = "btn_rating";
      this.btn_rating.Textfield.Filters = new Filter[1]{ (Filter) new GlowFilter(Color32.FromARGB(1711276032U), 6f, 6f, 2f, false) };
      this.btn_rating.Label = "Rating";
      this.btn_rating.ScaleX = 0.8f;
      this.btn_rating.ScaleY = 0.8f;
      this.btn_rating.X = 380f;
      this.btn_rating.Y = 640f;
      // Half alpha, with mouse input off for the button and its children, makes it look and act
      // disabled.
      this.btn_rating.Alpha = 0.5f;
      this.btn_rating.MouseChildren = false;
      this.btn_rating.MouseEnabled = false;
      this.AddChild(this.mc_content);
    }

    protected override void OnAdded()
    {
      base.OnAdded();
    }

    protected override void OnRemoved()
    {
      base.OnRemoved();
    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      this.btn_rating.TouchEnd += new TouchEventHandler(this.RatingTouchEndHandler);
      this.list_stats.ItemData += new ItemDataDelegate(this.StatsItemDataHandler);
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
      this.btn_rating.TouchEnd -= new TouchEventHandler(this.RatingTouchEndHandler);
      this.list_stats.ItemData -= new ItemDataDelegate(this.StatsItemDataHandler);
    }

    private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      GachaChampionStatItem displayItem = (GachaChampionStatItem) e.DisplayItem;
      // With no champion set, the row keeps whatever values it already had.
      if (this.ChampionVO == null)
        return;
      displayItem.StatName = this.ChampionVO.GetStatName((int) this._shownStats[e.ItemIndex]);
      displayItem.StatType = this._shownStats[e.ItemIndex];
      displayItem.StatValue = this.ChampionVO.GetBaseStat((int) this._shownStats[e.ItemIndex]);
      // The modifier depends on the row position, not on the stat type. With the constructor's
      // order, Health gets 13500, MagicAttack and MagicDefence get 405, and PhysicalDefence gets
      // 5. Rows past index 3 keep their previous modifier.
      switch (e.ItemIndex)
      {
        case 0:
          displayItem.StatModifier = 13500f;
          break;
        case 1:
        case 2:
          displayItem.StatModifier = 405f;
          break;
        case 3:
          displayItem.StatModifier = 5f;
          break;
      }
    }

    private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void RefreshData()
    {
      // A null champion leaves the previous name, type, element and stars on screen.
      if (this.ChampionVO == null)
        return;
      this.tf_name.StringID = this.ChampionVO.NameStrId;
      // The type label is the localized type string wrapped in square brackets.
      this.tf_type.Text = "[" + LocalizationManager.FromStringID(this.ChampionVO.TypeStrId) + "]";
      // The type label sits 10 units right of the name's text width. For example, a name 200 wide
      // at X 380 puts the type at 590. The name is set first so this width belongs to the new
      // name.
      this.tf_type.X = this.tf_name.X + this.tf_name.TextWidth + 10f;
      this.mc_element.Element = this.ChampionVO.Element;
      this.cmp_tier.Tier = this.ChampionVO.DisplayStar;
      this.cmp_tier.TierMax = this.ChampionVO.DisplayMaxStar;
      // Awakened takes precedence over IsWeak. A champion that is neither uses the regular stars.
      if (this.ChampionVO.Awakened)
        this.cmp_tier.Type = StarType.Awakened;
      else if (this.ChampionVO.IsWeak)
        this.cmp_tier.Type = StarType.Weak;
      else
        this.cmp_tier.Type = StarType.Regular;
      // One row per entry in _shownStats. The row contents come from StatsItemDataHandler reading
      // the champion assigned above.
      this.list_stats.ItemCount = this._shownStats.Count;
    }
  }
}
