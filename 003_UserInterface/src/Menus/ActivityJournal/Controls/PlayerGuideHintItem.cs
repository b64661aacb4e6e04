/*
 * A list row that shows a half-scale arrow bitmap to the left of a single left-aligned hint text
 * field. SetText assigns a string id to the field, then resizes the field to its measured text
 * height. The row reports the text field's rectangle as its own local bounds. The fast-access
 * members let callers read or write TextBounds and tf_hint by an integer token. A level count
 * selects which class in the hierarchy owns the field, and names not listed here go to the Sprite
 * lookup one level up.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class PlayerGuideHintItem : Sprite, IFastAccess
  {
    /// <summary>
    /// Fallback height of the hint field, used at construction and whenever SetText finds the text
    /// measures no height.
    /// </summary>
    private const int DEFAULT_HEIGHT = 80;

    private Rectangle TextBounds;
    private TextBase tf_hint;

    public PlayerGuideHintItem()
    {
      BitmapBase arrow = new BitmapBase(menuSettings.settings_slider_button);
      arrow.Name = "mc_point";
      arrow.X = -60;
      arrow.Y = 22;
      arrow.ScaleX = arrow.ScaleY = 0.5f;
      arrow.Center();
      this.AddChild(arrow);

      tf_hint = new TextBase();
      tf_hint.Name = "tf_hint";
      tf_hint.Width = 805;
      tf_hint.Height = DEFAULT_HEIGHT;
      tf_hint.FontName = "Roboto";
      tf_hint.FontSize = 30;
      tf_hint.TextColor = 0x8892C8;
      tf_hint.Align = TextFormatAlign.Left;
      tf_hint.VAlign = TextFormatVAlign.Center;
      tf_hint.AntiSpillType = AntiSpillType.FAST;
      this.AddChild(tf_hint);

      // Captured from the field's default position, so the bounds start at the field's origin and
      // leave out the arrow placed at X -60.
      this.TextBounds = new Rectangle(tf_hint.X, tf_hint.Y, tf_hint.Width, tf_hint.Height);
    }

    /// <summary>
    /// Only the text rectangle is reported as this sprite's local bounds, so anything sizing rows
    /// from them sees the hint height, not the arrow.
    /// </summary>
    public override Rectangle UpdateLocalBounds()
    {
      return this.TextBounds;
    }

    public void SetText(string textId)
    {
      this.tf_hint.StringID = textId;
      // When the new text measures zero height, such as an empty string, the field keeps 80
      // instead of collapsing the row.
      this.tf_hint.Height = this.tf_hint.TextHeight > 0 ? this.tf_hint.TextHeight : DEFAULT_HEIGHT;

      // Rebuilt here because the earlier rectangle still holds the previous height.
      this.TextBounds = new Rectangle(tf_hint.X, tf_hint.Y, tf_hint.Width, tf_hint.Height);
    }

    private new void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
    {
      // A nonzero level means the token belongs to an ancestor class, so the call moves to the
      // base with one level removed. At level 0, tokens 1 and 2 pick this class's fields, and any
      // other token throws.
      if (level != 0)
      {
        base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
      }
      else
      {
        switch (token)
        {
          case 1:
            TextBounds = (Rectangle)value;
            break;
          case 2:
            tf_hint = (TextBase)value;
            break;
          default:
            throw new FastAccessException(token);
        }
      }
    }

    private new object __n7e112281d370f3d69a0cd4d1(int token, int level)
    {
      // Same level handling as the setter, returning the selected field instead of assigning it.
      if (level != 0)
        return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
      switch (token)
      {
        case 1:
          return TextBounds;
        case 2:
          return tf_hint;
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
    /// Synchronized on a static method locks on the type, so the map is built once even when two
    /// threads ask for tokens together.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
    {
      if (PlayerGuideHintItem.__FastAccessMap == null)
        PlayerGuideHintItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
        {
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.PlayerGuideHintItem", "TextBounds")] = 1,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.PlayerGuideHintItem", "tf_hint")] = 2
        };
      int num;
      if (!PlayerGuideHintItem.__FastAccessMap.TryGetValue(fastTokenKey, out num))
        return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
      // The level sits in the bits from 24 upward, so tf_hint asked for at level 1 gives 2 | 1 <<
      // 24 = 16777218.
      return num | level << 24;
    }
  }
}
