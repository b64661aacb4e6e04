/*
 * A quest row variant that restyles and repositions the parts it inherits from QuestItem. These
 * parts are the background, reward list, progress bar and text, description, icon, and go and
 * claim buttons. The row also adds a separator and a text field showing the time left until the
 * next server midnight. That countdown is computed and written once, in the constructor. Fast
 * access follows the same token scheme as its base, with one token for tf_resetTime, and passes
 * unknown names to QuestItem.bhf one level up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class QuestAllItem : QuestItem, IFastAccess
  {
    private TextBase tf_resetTime;

    public QuestAllItem()
    {
      this.mc_background.Img = menuAchievements.dailies_frame_top;

      // The separator goes into mc_content, the same container that later receives the reset text,
      // rather than onto the item itself.
      var separator = new BitmapBase(menuAchievements.dailies_frame_top_separator);
      ((DisplayObject) separator).Name = "separator";
      ((DisplayObject) separator).X = 742f;
      ((DisplayObject) separator).Y = 25f;

      mc_content.AddChild(separator);
      ((DisplayObject) this.list_reward).X = 820f;
      ((DisplayObject) this.list_reward).Y = 65f;
      this.cmp_progress.AddFill(commonMisc.xpbar_big_purple);
      this.tf_progress.TextColor = 15643646U;
      ((DisplayObject) this.tf_progress).X = 604f;
      ((DisplayObject) this.tf_progress).Y = 100f;
      this.tf_desc.TextColor = 15643646U;
      ((DisplayObject) this.tf_desc).X = 186f;
      ((DisplayObject) this.tf_desc).Y = 48f;
      ((DisplayObject) this.tf_desc).Width = 560f;
      ((DisplayObject) this.mc_icon).X = 100f;
      ((DisplayObject) this.mc_icon).Y = 98f;
      ((DisplayObject) this.cmp_progress).X = 189f;
      ((DisplayObject) this.cmp_progress).Y = 83f;
      ((DisplayObject) this.btn_go).X = 1384f;
      ((DisplayObject) this.btn_go).Y = 104f;
      ((DisplayObject) this.btn_claim).X = 1384f;
      ((DisplayObject) this.btn_claim).Y = 94f;

      // Time left until the next server midnight. At 22:30 server time, adding a day and taking
      // its Date gives the following 00:00, leaving 1.5 hours, or 5,400,000 ms. At exactly 00:00,
      // the result is a full 24 hours.
      DateTime worldServerTime = GameApplication.Instance.World.GetWorldServerTime();
      DateTime dateTime = worldServerTime.AddDays(1.0);
      TimeSpan timeSpan = dateTime.Date.Subtract(worldServerTime);
      // The TimeSpan is converted to the engine's Time type because TextUtilities.FormatTime takes
      // that type.
      Time time = Time.FromMilliseconds((float) timeSpan.TotalMilliseconds);

      tf_resetTime = new TextBase();
      ((DisplayObject) this.tf_resetTime).Name = "tf_resetTime";
      ((DisplayObject) this.tf_resetTime).X = 190f;
      ((DisplayObject) this.tf_resetTime).Y = 148f;
      ((DisplayObject) this.tf_resetTime).Width = 580f;
      tf_resetTime.FontName = "Roboto";
      tf_resetTime.FontSize = 35;
      tf_resetTime.TextColor = 10059718U;
      tf_resetTime.Align = TextFormatAlign.Left;
      tf_resetTime.UseDefaultShadow = false;
      mc_content.AddChild(this.tf_resetTime);
      // Built once from the string looked up for menu.ultimateblitz_reset_label, a space and the
      // formatted remaining time. Nothing shown updates it later, so it keeps the countdown as it
      // was at construction.
      tf_resetTime.Text = LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + TextUtilities.FormatTime(time, true);
    }

    private new void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
    {
      // A nonzero level hands the call to QuestItem with one level removed. At level 0, only token
      // 1, tf_resetTime, is valid, and any other token throws FastAccessException.
      if (level != 0)
      {
        base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
      }
      else
      {
        switch (token)
        {
          case 1:
            tf_resetTime = (TextBase) value;
            break;
          default:
            throw new FastAccessException(token);
        }
      }
    }

    private new object __n7e112281d370f3d69a0cd4d1(int token, int level)
    {
      // Mirrors the setter: ancestor levels are delegated, and level 0 returns tf_resetTime or
      // throws.
      if (level != 0)
        return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
      switch (token)
      {
        case 1:
          return (object) tf_resetTime;
        default:
          throw new FastAccessException(token);
      }
    }

    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      this.__n93c51a8a61f0a7dde6eca4fe(token, level, value);
    }

    object IFastAccess.GetFastValue(int token, int level)
    {
      return this.__n7e112281d370f3d69a0cd4d1(token, level);
    }

    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Locking on the type keeps the lazy map creation below from running twice at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
    {
      if (QuestAllItem.__FastAccessMap == null)
        QuestAllItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(1)
        {
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.QuestAllItem", "tf_resetTime")] = 1 
        };
      int num;
      if (!QuestAllItem.__FastAccessMap.TryGetValue(fastTokenKey, out num))
        return QuestItem.bhf(fastTokenKey, level + 1);
      // tf_resetTime gives 1 at level 0, and 1 | 2 << 24 = 33554433 when asked for two levels up.
      return num | level << 24;
    }
  }
}
