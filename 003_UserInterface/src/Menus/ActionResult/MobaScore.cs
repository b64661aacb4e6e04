/*
 * Builds and fills the end-of-match score screen for two teams, blue and red. Init creates the
 * static art, the score, time and date texts, one record list per team and two buttons. When the
 * menu gains focus and its data is stale, RefreshData fetches the result from MobaBridge and keeps
 * it in _mobaResultVo. It then sets each list's item count and fills the texts. The lists build
 * rows through RecordItemCreateHandler, and each team's ItemData handler fills a row from that
 * stored result by its index, so the result must be stored before rows are filled.
 */
using System;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.MOBA;
using UserInterface.Components;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Utilities;
using UserInterface.Assets;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Shop;
using UserInterface.Bridges.Shop;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash;
using static Ixtarex.Engine.UI.Controls.ListView;


namespace UserInterface.Menus.ActionResult
{
  public class MobaScore : MenuBase
  {
    #region Members

    /// <summary>
    /// Set only by RefreshData and read by both ItemData handlers, which index its blue and red
    /// record lists by item index.
    /// </summary>
    private MobaResultVO _mobaResultVo;

    /// <summary>
    /// Parent of the static art; it is added before the texts, lists and buttons, which are added
    /// straight to the menu.
    /// </summary>
    private Sprite mc_background;
    private ListBase list_teamBlue;
    private ListBase list_teamRed;
    private TextBase tf_scoreBlue;
    private TextBase tf_scoreRed;
    private SimpleButton btn_main;
    private SimpleButton btn_pvpShop;
    private TextBase tf_elapsedTime;
    private TextBase tf_dateTime;
    #endregion

    #region Constructor

		/// <summary>
		/// Only sets the menu name, an empty title id and a hidden freemium bar; the children are
		/// built later in Init.
		/// </summary>
		public MobaScore ()
    {
      Name = "menu_mobaResult";
      TitleStrId = "";
      ShowFreemiumBar = false;
    }

    #endregion


    #region Public methods

    protected override void Init ()
    {
      base.Init();
      mc_background = new Sprite();
      mc_background.Name = "mc_background";
      AddChild(mc_background);

      //blue Bar
      var blueBarTop = new BitmapBase(menuMoba.moba_resultScreen_bg_blueBar);
      blueBarTop.Name = "mc_blueBarTop";
      blueBarTop.Y = 168;
      mc_background.AddChild(blueBarTop);
      //red Bar
      var redBarTop = new BitmapBase(menuMoba.moba_resultScreen_bg_redBar);
      redBarTop.Name = "mc_redBarTop";
      // The red bar starts at X 1024, the same X given to the emblem below, while the blue bar
      // stays at X 0.
      redBarTop.X = 1024;
      redBarTop.Y = 168;
      mc_background.AddChild(redBarTop);
      //Icon Time
      var icon_timer = new BitmapBase(menuMoba.moba_resultScreen_icon_timer);
      icon_timer.Name = "icon_timer";
      icon_timer.X = 32;
      icon_timer.Y = 69;
      mc_background.AddChild(icon_timer);
      // Quad drawn from (0,0) to (75,0), (75,790) and (0,710), so its right edge is 80 px longer;
      // the red quad mirrors it, and at X 952 and X 1025 the two pieces overlap by 2 px (952 + 75
      // = 1027).
      var mc_blueCenter = new Sprite();
      mc_blueCenter.Name = "mc_blueCenter";
      mc_blueCenter.Graphics.BeginFill(Color32.FromARGB(0xFF2E458A));
      mc_blueCenter.Graphics.LineTo(0, 0);
      mc_blueCenter.Graphics.LineTo(75, 0);
      mc_blueCenter.Graphics.LineTo(75, 790);
      mc_blueCenter.Graphics.LineTo(0, 710);
      mc_blueCenter.Graphics.EndFill();
      mc_blueCenter.X = 952;
      mc_blueCenter.Y = 238;
      mc_background.AddChild(mc_blueCenter);
      var mc_redCenter = new Sprite();
      mc_redCenter.Name = "mc_redCenter";
      mc_redCenter.Graphics.BeginFill(Color32.FromARGB(0xFF652742));
      mc_redCenter.Graphics.LineTo(0, 0);
      mc_redCenter.Graphics.LineTo(75, 0);
      mc_redCenter.Graphics.LineTo(75, 710);
      mc_redCenter.Graphics.LineTo(0, 790);
      mc_redCenter.Graphics.EndFill();
      mc_redCenter.X = 1025;
      mc_redCenter.Y = 238;
      mc_background.AddChild(mc_redCenter);
      //Icon Kills
      var icon_killLeft = new BitmapBase(menuMoba.moba_resultScreen_icon_kills);
      // The left icons sit at X 565, 660 and 752 and the right icons at 1675, 1770 and 1862, so
      // each right icon is 1110 px to the right of its left twin.
      icon_killLeft.Name = "icon_killLeft";
      icon_killLeft.X = 565;
      icon_killLeft.Y = 168;
      mc_background.AddChild(icon_killLeft);
      var icon_killRight = new BitmapBase(menuMoba.moba_resultScreen_icon_kills);
      icon_killRight.Name = "icon_killRight";
      icon_killRight.X = 1675;
      icon_killRight.Y = 168;
      mc_background.AddChild(icon_killRight);
      //Icon Death
      var icon_deathLeft = new BitmapBase(menuMoba.moba_resultScreen_icon_deaths);
      icon_deathLeft.Name = "icon_deathLeft";
      icon_deathLeft.X = 660;
      icon_deathLeft.Y = 168;
      mc_background.AddChild(icon_deathLeft);
      var icon_deathRight = new BitmapBase(menuMoba.moba_resultScreen_icon_deaths);
      icon_deathRight.Name = "icon_deathRight";
      icon_deathRight.X = 1770;
      icon_deathRight.Y = 168;
      mc_background.AddChild(icon_deathRight);
      //Icon Assist
      var icon_assistLeft = new BitmapBase(menuMoba.moba_resultScreen_icon_assists);
      icon_assistLeft.Name = "icon_assistLeft";
      icon_assistLeft.X = 752;
      icon_assistLeft.Y = 168;
      mc_background.AddChild(icon_assistLeft);
      var icon_assistRight = new BitmapBase(menuMoba.moba_resultScreen_icon_assists);
      icon_assistRight.Name = "icon_assistRight";
      icon_assistRight.X = 1862;
      icon_assistRight.Y = 168;
      mc_background.AddChild(icon_assistRight);
      //Icon Gold
      var icon_goldLeft = new BitmapBase(menuMoba.moba_resultScreen_icon_gold);
      icon_goldLeft.Name = "icon_goldLeft";
      icon_goldLeft.X = 752;
      icon_goldLeft.Y = 168;
      var icon_goldRight = new BitmapBase(menuMoba.moba_resultScreen_icon_gold);
      icon_goldRight.Name = "icon_goldRight";
      icon_goldRight.X = 1862;
      icon_goldRight.Y = 168;

      //Icon emblem
      var icon_emblem = new BitmapBase(menuMoba.moba_top_emblem);
      icon_emblem.Name = "icon_emblem";
      icon_emblem.CenterH();
      icon_emblem.X = 1024;
      icon_emblem.Y = 0;
      mc_background.AddChild(icon_emblem);

      // Both score texts are 200 px wide at font size 100, blue at X 580 and red at X 1280, on the
      // same row (Y 90) as the time and date texts.
      tf_scoreBlue = new TextBase();
      tf_scoreBlue.Name = "tf_scoreBlue";
      tf_scoreBlue.Width = 200;
      tf_scoreBlue.X = 580;
      tf_scoreBlue.Y = 90;
      tf_scoreBlue.FontSize = 100;
      AddChild(tf_scoreBlue);

      tf_scoreRed = new TextBase();
      tf_scoreRed.Name = "tf_scoreRed";
      tf_scoreRed.Width = 200;
      tf_scoreRed.X = 1280;
      tf_scoreRed.Y = 90;
      tf_scoreRed.FontSize = 100;
      AddChild(tf_scoreRed);

      tf_elapsedTime = new TextBase();
      tf_elapsedTime.Name = "tf_elapsedTime";
      tf_elapsedTime.Width = 200;
      tf_elapsedTime.X = 90;
      tf_elapsedTime.Y = 90;
      tf_elapsedTime.TextColor = 0x808CFE;
      tf_elapsedTime.FontName = "Roboto";
      tf_elapsedTime.FontSize = 35;
      tf_elapsedTime.Align = TextFormatAlign.Left;
      AddChild(tf_elapsedTime);

      // The date text is 300 px wide at X 1740 and right-aligned, so its right edge lands at X
      // 2040, while the elapsed time is left-aligned from X 90.
      tf_dateTime = new TextBase();
      tf_dateTime.Name = "tf_dateTime";
      tf_dateTime.Width = 300;
      tf_dateTime.X = 1740;
      tf_dateTime.Y = 90;
      tf_dateTime.FontName = "Roboto";
      tf_dateTime.FontSize = 35;
      tf_dateTime.TextColor = 0x808CFE;
      tf_dateTime.Align = TextFormatAlign.Right;
      AddChild(tf_dateTime);

      // Both lists use the same row factory; only their ItemData handlers differ, choosing which
      // team's records fill the rows.
      list_teamBlue = new ListBase();
      list_teamBlue.Name = "list_teamBlue";
      list_teamBlue.Y = 248;
      list_teamBlue.CreateItemFunction = RecordItemCreateHandler;
      AddChild(list_teamBlue);

      list_teamRed = new ListBase();
      list_teamRed.Name = "list_teamRed";
      list_teamRed.X = 1108;
      list_teamRed.Y = 248;
      list_teamRed.CreateItemFunction = RecordItemCreateHandler;
      AddChild(list_teamRed);

      btn_main = new SimpleButton(commonButton.btn_large);
      btn_main.Name = "btn_main";
      btn_main.LabelID = "menu.endscenario_mainmenu";
      btn_main.X = 1100;
      btn_main.Y = 1040;
      AddChild(btn_main);

      btn_pvpShop = new SimpleButton(commonButton.btn_large);
      btn_pvpShop.Name = "btn_pvpShop";
      btn_pvpShop.LabelID = "menu.mobarewards_btn_pvp_shop";
      btn_pvpShop.X = 580;
      btn_pvpShop.Y = 1040;
      AddChild(btn_pvpShop);
    }

    /// <summary>
    /// Row factory for both lists: rows are stacked 160 px apart, so index 0 sits at Y 0 and index
    /// 3 at Y 480 inside its list; the row gets its record later from an ItemData handler.
    /// </summary>
    DisplayObject RecordItemCreateHandler (int itemIndex, object[] args)
    {
      MobaPlayerScoreItem newItem = new MobaPlayerScoreItem();
      newItem.Name = "item_" + itemIndex;
      newItem.Y = 160 * itemIndex;
      return newItem;
    }

    /// <summary>
    /// Adds nothing to the base teardown.
    /// </summary>
    protected override void Destroy ()
    {
      base.Destroy();
    }

    /// <summary>
    /// These four subscriptions are undone one for one in UnregisterFocusedListeners; a handler
    /// added here but not removed there would stay attached after the menu loses focus.
    /// </summary>
    protected override void RegisterFocusedListeners ()
    {
      base.RegisterFocusedListeners();
      list_teamBlue.ItemData += TeamBlueItemDataHandler;
      list_teamRed.ItemData += TeamRedItemDataHandler;
      btn_main.TouchEnd += MainTouchEndHandler;
      btn_pvpShop.TouchEnd += PvpShopTouchEndHandler;
    }

    protected override void UnregisterFocusedListeners ()
    {
      base.UnregisterFocusedListeners();
      list_teamBlue.ItemData -= TeamBlueItemDataHandler;
      list_teamRed.ItemData -= TeamRedItemDataHandler;
      btn_main.TouchEnd -= MainTouchEndHandler;
      btn_pvpShop.TouchEnd -= PvpShopTouchEndHandler;
    }

    /// <summary>
    /// Fetches only when IsDataUpToDate is false, then sets it, so later focus changes keep the
    /// stored result until the flag is cleared again.
    /// </summary>
    protected override void OnFocusIn(object sender, System.EventArgs e)
    {
      base.OnFocusIn(sender, e);
      if (!IsDataUpToDate)
      {
        RefreshData();
        IsDataUpToDate = true;
      }
    }

    /// <summary>
    /// In the Action environment the hub is loaded through GameplayBridge; anywhere else every menu
    /// above the root class is popped from the menu stack.
    /// </summary>
    void MainTouchEndHandler (object sender, TouchEventArgs touchEvent)
    {
      if (Root.Environment == Managers.RootManager.EnvironmentTypes.Action)
      {
        Root.GetBridge<GameplayBridge>().LoadHUB();
      }
      else
      {
        MenuStack.PopAllAbove(Root.RootClass);
      }
    }

    void TeamBlueItemDataHandler (object sender, ListViewItemEventArgs e)
    {
      // The row comes from RecordItemCreateHandler, so the cast to MobaPlayerScoreItem matches it;
      // e.ItemIndex must be below the blue record count set as ItemCount in RefreshData.
      MobaPlayerScoreItem item = e.DisplayItem as MobaPlayerScoreItem;
      item.PlayerRecordVo = _mobaResultVo.PlayerRecordsBlue[e.ItemIndex];
      item.RefreshData();
    }

    void TeamRedItemDataHandler (object sender, ListViewItemEventArgs e)
    {
      // Same as the blue handler, but it reads the red records, whose count sets
      // list_teamRed.ItemCount.
      MobaPlayerScoreItem item = e.DisplayItem as MobaPlayerScoreItem;
      item.PlayerRecordVo = _mobaResultVo.PlayerRecordsRed[e.ItemIndex];
      item.RefreshData();
    }

    /// <summary>
    /// Acts only in the Action environment: it writes the ShopView type and the PvP tab index under
    /// the two redirection keys in the temporary cache, then loads the hub; elsewhere a tap does
    /// nothing.
    /// </summary>
    void PvpShopTouchEndHandler (object sender, TouchEventArgs touchEvent)
    {
      if (Root.Environment == Managers.RootManager.EnvironmentTypes.Action)
      {
        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
        Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_PVP);
        Root.GetBridge<GameplayBridge>().LoadHUB();
      }
    }

    /// <summary>
    /// The back key does what the main button does, but only while that button is visible; the
    /// nulls are fine because MainTouchEndHandler reads neither argument.
    /// </summary>
    public override void OnBackKeyPress ()
    {
      if (btn_main.Visible)
      {
        MainTouchEndHandler(null, null);
      }
    }

    #endregion

    #region Private methods
    /// <summary>
    /// If the bridge returns null, the item counts and texts keep whatever they showed before.
    /// With, say, 5 blue records, list_teamBlue.ItemCount becomes 5 and its rows sit at Y 0 through
    /// 640.
    /// </summary>
    private void RefreshData ()
    {
      _mobaResultVo = Root.GetBridge<MobaBridge>().GetMobaResult();
      if (_mobaResultVo != null)
      {
        list_teamBlue.ItemCount = _mobaResultVo.PlayerRecordsBlue.Count;
        list_teamRed.ItemCount = _mobaResultVo.PlayerRecordsRed.Count;
        tf_dateTime.Text = TextUtilities.FormatDate(_mobaResultVo.MatchEndTime);
        tf_elapsedTime.Text = TextUtilities.FormatTime(_mobaResultVo.ElapsedTime.Milliseconds);
        tf_scoreBlue.Text = _mobaResultVo.ScoreBlue.ToString();
        tf_scoreRed.Text = _mobaResultVo.ScoreRed.ToString();
      }
    }
    #endregion
  }
}
