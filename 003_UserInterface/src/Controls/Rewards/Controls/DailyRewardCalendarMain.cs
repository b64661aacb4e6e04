/*
 * Shows a daily login reward calendar: a horizontal scrolling list of day rewards, plus a separate
 * extra-reward panel for the claim after the last day. RefreshData loads the reward count, today's
 * index and the extra reward from the profile bridge; it runs only once and needs CalendarId and
 * CalendarSemId set first. The list fills each cell on demand through its ItemData event.
 * ClaimReward then runs a chain of delayed calls, all sharing _cancellationToken. It claims either
 * today's cell or the extra panel, then hands over to the JournalToday menu.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Utilities;

using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

namespace UserInterface.Controls.Rewards.Controls
{
  public class DailyRewardCalendarMain : ContainerBase, IDailyLoginCalendar, IFastAccess
  {
    private ScrollableListBase list_rewards;
    private ImageLoaderBase mc_extraIcon;
    private TextBase tf_extraRewards;
    private BitmapBase mc_extraBackground;
    private Sprite mc_extraReward;
    private TextBase tf_extraAmount;

    /// <summary>
    /// Looked up from Root on each access, so it yields null while the control has no Root.
    /// </summary>
    private PlayerProfileBridge ProfileBridge => Root?.GetBridge<PlayerProfileBridge>();

    /// <summary>
    /// RefreshData sets this on its first run so the bridge is queried only once; setting it back
    /// to false lets the next call reload.
    /// </summary>
    public bool IsInitialized { get; set; }

    public bool IsFirstLogin { get; set; }

    public string CalendarId { get; set; }

    public string CalendarSemId { get; set; }

    /// <summary>
    /// Compared with RewardCount in ClaimReward: a value at or above RewardCount means the extra
    /// reward is claimed instead of a list cell.
    /// </summary>
    public int DailyRewardIndex { get; set; }

    public int RewardCount { get; set; }

    public string TitleStrId { get; set; }

    /// <summary>
    /// Wait before today's cell is claimed; ClaimPostDelay is used for every later step in the
    /// claim chain.
    /// </summary>
    public int ClaimPreDelay { get; set; } = 1000;

    public int ClaimPostDelay { get; set; } = 2000;

    protected override void Init()
    {
      base.Init();

      // Background, texts and icon all sit inside this one Sprite, so RefreshData can hide the
      // whole extra panel by hiding it.
      mc_extraReward = new Sprite()
      {
        Name = "mc_extraReward",
        X = 1312.0f,
        Y = 1000.0f
      };
      AddChild(mc_extraReward);

      mc_extraBackground = new BitmapBase(Assets.menuDaily.daily_bg_tip)
      {
        Name = "mc_extraBackground"
      };
      mc_extraReward.AddChild(mc_extraBackground);

      tf_extraRewards = new TextBase()
      {
        Name = "tf_extraRewards",
        X = 155.0f,
        Y = 12.0f,
        Width = 505.0f,
        Height = 80.0f,
        FontName = "Roboto",
        FontSize = 30,
        TextColor = 0xF7BDFB,
        Multiline = true,
        Align = TextFormatAlign.Left
      };
      mc_extraReward.AddChild(tf_extraRewards);

      tf_extraAmount = new TextBase()
      {
        Name = "tf_extraAmount",
        X = 0.0f,
        Y = 50.0f,
        Width = 80.0f,
        FontName = "Roboto",
        FontSize = 30,
        TextColor = 0xEAECF6,
        Align = TextFormatAlign.Center
      };
      mc_extraReward.AddChild(tf_extraAmount);

      mc_extraIcon = new ImageLoaderBase(-50.0f, -50.0f, 100.0f, 100.0f)
      {
        Name = "mc_extraIcon",
        X = 116.0f,
        Y = 54.0f
      };
      mc_extraReward.AddChild(mc_extraIcon);

      var listRowBounds = new Rectangle(0.0f, 0.0f, 1750.0f, 745.0f);

      // The list creates each cell as a DailyRewardItem and fills it through ItemData; the mask
      // added next clips it to listRowBounds.
      list_rewards = new ScrollableListBase(ListStrategies.Horizontal, typeof(DailyRewardItem), listRowBounds)
      {
        Name = "list_rewards",
        X = 118.0f,
        Y = 184.0f,
      };
      list_rewards.AddMask();
      AddChild(list_rewards);
    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      list_rewards.ItemData += RewardsItemDataHandler;
      list_rewards.ItemTap += RewardsItemTapHandler;
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
      list_rewards.ItemData -= RewardsItemDataHandler;
      list_rewards.ItemTap -= RewardsItemTapHandler;
    }

    private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      var item = e.DisplayItem as DailyRewardItem;
      item.RewardVO = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
      item.Day = e.ItemIndex + 1;
      // Day is one-based. With DailyRewardIndex 2 on first login, indexes 0 and 1 show as claimed,
      // leaving today for ClaimReward; otherwise indexes 0 to 2 show as claimed.
      item.IsClaimed = IsFirstLogin ? e.ItemIndex < DailyRewardIndex : e.ItemIndex <= DailyRewardIndex;
    }
    
    private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
    {
      // The reward is fetched again from the bridge by index rather than read from the tapped
      // cell.
      var rewardVO = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
      ProfileBridge.ShowRewardDetails(rewardVO);
    }

    public void RefreshData()
    {
      if (!IsInitialized)
      {
        IsInitialized = true;
        
        RewardCount = ProfileBridge.GetDailyRewardCount(CalendarId);
        
        var extraReward = ProfileBridge.GetDailyRewardExtraReward(CalendarId);

        var currencyLocId = CurrencyData.GetCurrencyLocId(extraReward?.Id);
        
        DailyRewardIndex = ProfileBridge.GetDailyRewardCurrentIndex(CalendarSemId);

        // DailyRewardIndex is assigned before this, so any cell filled once the count is set sees
        // the right claimed state.
        list_rewards.ItemCount = RewardCount;

        mc_extraIcon.ImagePath = CurrencyData.GetCurrencyIconPath(extraReward?.Id);
        // The extra bonus is labelled as the day after the last one, e.g. seven daily rewards give
        // day 8.
        tf_extraRewards.Text = LocalizationManager.ParseStringID("menu.calendar_extra_bonus", RewardCount + 1, extraReward?.Amount);
        // With no extra reward the amount text becomes null, and the next line hides the panel.
        tf_extraAmount.Text = extraReward?.Amount.ToString();
        mc_extraReward.Visible = extraReward != null;
      }
    }

    public void ClaimReward()
    {
      // E.g. RewardCount 7 and DailyRewardIndex 7: every regular day is past, so the extra panel
      // is claimed.
      if (DailyRewardIndex >= RewardCount)
      {
        ClaimExtraReward();
        return;
      }

      // Today's cell is looked up now and passed as the delayed call's parameter for
      // DisplayTodayReward to claim.
      Tween.DelayedCall(ClaimPreDelay, DisplayTodayReward, list_rewards.GetItemByDataIndex(DailyRewardIndex), _cancellationToken);
    }

    private void ClaimExtraReward()
    {
      var bounds = mc_extraBackground.GetBounds(this);
      // The overlay covers the background minus 16 units at the bottom, at 85% alpha. The
      // ClaimText is centred on the overlay and stays hidden until DisplayTodayExtraReward runs.
      bounds.Height -= 16;
      
      var overlay = Draw.DrawRectangle(bounds, 0x192347);
      overlay.Name = "mc_overlay";
      overlay.X = mc_extraBackground.X;
      overlay.Y = mc_extraBackground.Y;
      overlay.Alpha = 0.85f;
      AddChild(overlay);

      var claimText = new ClaimText()
      {
        Name = "mc_claim",
        X = overlay.GetBounds(this).Center.X,
        Y = overlay.GetBounds(this).Center.Y,
        Visible = false
      };
      AddChild(claimText);

      Tween.DelayedCall(ClaimPostDelay, DisplayTodayExtraReward, claimText, _cancellationToken);
    }

    private void DisplayTodayReward(object param)
    {
      var item = param as DailyRewardItem;
      item.Claim();

      Tween.DelayedCall(ClaimPostDelay, DisplayNextCalendarReward, null, _cancellationToken);
    }

    private void DisplayTodayExtraReward(object param)
    {
      (param as ClaimText).Visible = true;
      (param as ClaimText).Animate();
      // Both claim paths finish here, reaching DisplayNextCalendarReward after one more
      // ClaimPostDelay.
      Tween.DelayedCall(ClaimPostDelay, DisplayNextCalendarReward, tweenCancellationToken: _cancellationToken);
    }

    private void DisplayNextCalendarReward(object param)
    {
      // Skips the hand-off if the control left the display tree during the delays.
      if (Root == null || Stage == null)
      {
        return;
      }

      var journalToday = Root.MenuStack.GetMenuByType<JournalToday>();
      // Passes the selected tab index minus one to JournalToday.ClaimRewards.
      journalToday.ClaimRewards(journalToday.ListTabs.SelectedIndex - 1);
    }
  }
}
