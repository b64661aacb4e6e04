/*
 * Shows a combo counter in the HUD: an empty background, a canvas redrawn with the full background
 * bitmap cut to the Percent fraction, a combo label, a bonus line built from DamageBonus, and a
 * large bitmap-font count that pops each time ComboCount changes. Each property setter returns
 * early on an unchanged value and otherwise updates only its own visuals. All three values start
 * at 0, so assigning 0 first draws nothing. Show slides the content in with a tween; Hide only
 * calls the base class. SetFastValue, GetFastValue and aum give numbered access to the members
 * through a static map, built on first use, and pass unknown keys on to ContainerBase.brj.
 */
#pragma warning disable 109

namespace UserInterface.Menus.HUD.Controls
{
   public class HUDComboText : global::UserInterface.Components.ContainerBase, global::Ixtarex.Aspects.IFastAccess
   {
      
      /// <summary>
      /// Fill fraction, also used as the canvas alpha; the canvas stays blank until this is set to
      /// something other than 0.
      /// </summary>
      private float _percent = 0;
      
      /// <summary>
      /// tf_value gets its first text only when this changes away from its starting 0.
      /// </summary>
      private int _comboCount = 0;
      
      /// <summary>
      /// A multiplier where 1 means no bonus; the setter shows only the part above 1, as a whole
      /// percentage.
      /// </summary>
      private float _damageBonus = 0;
      
      /// <summary>
      /// Drawn into by the Percent setter. It is added after mc_bgEmpty, so it paints over it, and
      /// it is doubled like it.
      /// </summary>
      private global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_bgCanvas;
      
      private global::UserInterface.Components.AssetBase mc_bgEmpty;
      
      /// <summary>
      /// Never added as a child; it only supplies the bitmap and the width and height for the
      /// canvas fill.
      /// </summary>
      private global::UserInterface.Components.AssetBase mc_bgFull;
      
      private global::UserInterface.Components.TextBase tf_label;
      
      private global::UserInterface.Components.BitmapText tf_value;
      
      private global::UserInterface.Components.TextBase tf_bonus;
      
      /// <summary>
      /// Holds tf_value so the pop can scale the holder around its origin while tf_value is centred
      /// on that origin.
      /// </summary>
      private global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_valueHolder;
      

 

      public int ComboCount
      {
         get
         {
            return this._comboCount;
         }
         
         set
         {
            if (this._comboCount == value)
            {
               return;
            }
            
            this._comboCount = value;
            this.tf_value.Text = this._comboCount.ToString();
            // Shifts the number left by half its width so it is centred on the holder and the pop
            // grows from the middle; a number 120 wide gets X -60.
            this.tf_value.X = this.tf_value.Width * -0.5f;
            // Resets the holder to X 245 and double size on every change, so each pop starts from
            // the same state.
            this.mc_valueHolder.X = 245f;
            this.mc_valueHolder.ScaleX = (float)(2);
            this.mc_valueHolder.ScaleY = (float)(2);
            // Kills tweens registered with this instance; the tween below passes this as its last
            // argument, so a quick second change cuts off the first pop before starting a new one.
            global::UserInterface.Utilities.TweenMax.KillAllByCancelationToken(this);
            // Tweens the holder over 100 units toward the 1, 1 targets with Back.EaseOut, which
            // overshoots slightly before it settles.
            global::UserInterface.Utilities.TweenLite.To(this.mc_valueHolder, 100, new global::UserInterface.Utilities.TweenLiteArgs(default(float?), default(float?), 1f, 1f, default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(int?), null, 0, 0, false, false, new global::Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(global::Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut), null, null, null, null, null, null, null, null, this), int.MinValue, null);
         }
         
      }
      
      /// <summary>
      /// Fraction of the full background to reveal. It also sets the canvas alpha, so a low
      /// fraction is both shorter and fainter.
      /// </summary>
      public float Percent
      {
         get
         {
            return this._percent;
         }
         
         set
         {
            if (this._percent == value)
            {
               return;
            }
            
            this._percent = value;
            global::Ixtarex.Engine.UI.Flash.Display.Graphics g = this.mc_bgCanvas.Graphics;
            // Clears the earlier shape first; without this, every change would add another filled
            // shape on top of the old ones.
            g.Clear();
            // The identity matrix lines the bitmap up with the canvas origin, so the revealed part
            // matches the same area of mc_bgFull.
            g.BeginBitmapFill(this.mc_bgFull.BitmapData, global::Ixtarex.Engine.UI.Flash.Geom.Matrix.Identity, false);
            // Traces a four-sided shape whose right edge slants, with the top corner 10 left of
            // the bottom one. With mc_bgFull 200 by 50 and Percent 0.5, the corners are (0,0),
            // (90,0), (100,50) and (0,50).
            g.MoveTo(0f, 0f);
            g.LineTo(this.mc_bgFull.Width * this._percent - 10f, 0f);
            g.LineTo(this.mc_bgFull.Width * this._percent, this.mc_bgFull.Height);
            g.LineTo(0f, this.mc_bgFull.Height);
            g.EndFill();
            this.mc_bgCanvas.Alpha = this._percent;
         }
         
      }
      
      /// <summary>
      /// Damage multiplier shown as a percentage line under the label.
      /// </summary>
      public float DamageBonus
      {
         get
         {
            return this._damageBonus;
         }
         
         set
         {
            if (this._damageBonus == value)
            {
               return;
            }
            
            unchecked
            {
               this._damageBonus = value;
               // Turns the multiplier into a whole percent above 1: 1.25 gives 25, 1.004 rounds to
               // 0, and values of 1 or less give 0 or below.
               int dmg = (int)global::Ixtarex.Engine.GameMath.Round((this._damageBonus - 1f) * 100f);
               // Only a positive bonus is shown, as the localized label followed by text such as
               // "+25%"; zero or negative empties the line.
               if (dmg > 0)
               {
                  this.tf_bonus.Text = string.Format("{0} +{1}%", global::UserInterface.Managers.LocalizationManager.FromStringID("hud.hud_damage_bonus"), dmg);
               }
else
               {
                  this.tf_bonus.Text = "";
               }
               
            }
         }
         
      }
      

      /// <summary>
      /// Adds children in paint order: empty background, canvas, label, bonus text, and the value
      /// holder on top.
      /// </summary>
      public HUDComboText() : base()
      {
         this.mc_bgEmpty = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_combo_empty, 0.5f, false);
         this.mc_bgEmpty.Name = "mc_bgEmpty";
         // Doubled to match the canvas, which is also doubled and is drawn using mc_bgFull's
         // unscaled size.
         this.mc_bgEmpty.ScaleX = (float)(2);
         this.mc_bgEmpty.ScaleY = (float)(2);
         this.mc_content.AddChild(this.mc_bgEmpty);
         this.mc_bgFull = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_combo_full, 0.5f, false);
         this.mc_bgFull.Name = "mc_bgFull";
         this.mc_bgCanvas = new global::Ixtarex.Engine.UI.Flash.Display.Sprite();
         this.mc_bgCanvas.Name = "mc_bgCanvas";
         this.mc_bgCanvas.ScaleX = (float)(2);
         this.mc_bgCanvas.ScaleY = (float)(2);
         this.mc_content.AddChild(this.mc_bgCanvas);
         this.tf_label = new global::UserInterface.Components.TextBase();
         this.tf_label.Name = "tf_label";
         this.tf_label.FontName = "BebasNeue";
         this.tf_label.FontSize = (int)80;
         this.tf_label.X = 250f;
         this.tf_label.Y = 70f;
         this.tf_label.Width = 300f;
         // The label, the bonus text and the value holder all use RotationZ -4, so the three lines
         // share one slant.
         this.tf_label.RotationZ = -4f;
         this.tf_label.TextColor = 0xFFE75C;
         this.tf_label.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
         this.tf_label.Filters = global::UserInterface.Config.TextColors.BasicShadow;
         this.tf_label.StringID = "hud.hud_combo";
         this.mc_content.AddChild(this.tf_label);
         this.tf_bonus = new global::UserInterface.Components.TextBase();
         this.tf_bonus.Name = "tf_bonus";
         this.tf_bonus.FontName = "BebasNeue";
         this.tf_bonus.FontSize = (int)40;
         this.tf_bonus.X = 256f;
         this.tf_bonus.Y = 122f;
         this.tf_bonus.Width = 280f;
         this.tf_bonus.RotationZ = -4f;
         this.tf_bonus.TextColor = 0xFF4242;
         this.tf_bonus.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
         this.tf_bonus.Filters = global::UserInterface.Config.TextColors.BasicShadow;
         this.mc_content.AddChild(this.tf_bonus);
         this.tf_value = new global::UserInterface.Components.BitmapText();
         this.tf_value.Name = "tf_value";
         this.tf_value.FontName = global::UserInterface.Components.BitmapFont.ComboNormal;
         this.tf_value.FontSize = (int)140;
         this.tf_value.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
         this.tf_value.VAlign = global::Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
         // Together with the holder's Y of 95, this puts the number near Y 5 in mc_content before
         // rotation.
         this.tf_value.Y = -90f;
         this.mc_valueHolder = new global::Ixtarex.Engine.UI.Flash.Display.Sprite();
         this.mc_valueHolder.Name = "mc_valueHolder";
         this.mc_valueHolder.Y = 95f;
         this.mc_valueHolder.RotationZ = -4f;
         this.mc_valueHolder.AddChild(this.tf_value);
         this.mc_content.AddChild(this.mc_valueHolder);
         // Turns off mouse handling for this control and for all of its children.
         this.MouseEnabled = (this.MouseChildren = false);
      }
      

      /// <summary>
      /// After base.Show, puts mc_content 200 to the left and fully transparent, then tweens it
      /// over 120 units toward X 0 and alpha 1.
      /// </summary>
      public override void Show()
      {
         base.Show();
         this.mc_content.X = (float)-200;
         this.mc_content.Alpha = 0f;
         global::UserInterface.Utilities.TweenLite.To(this.mc_content, 120, new global::UserInterface.Utilities.TweenLiteArgs(0f, default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), default(float?), 1, default(float?), default(float?), default(float?), default(int?), null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, null);
      }
      

      /// <summary>
      /// Adds no exit animation. mc_content keeps whatever X and alpha the Show tween reached, and
      /// the next Show resets them.
      /// </summary>
      public override void Hide()
      {
         base.Hide();
      }
      
      /// <summary>
      /// Writes a member chosen by number. A non-zero level goes to the base class with the level
      /// reduced by one; at level 0 the token picks the member. Tokens 1 to 10 assign fields with
      /// no redraw, while 11 to 13 run the setters, so 11 restarts the count pop, 12 redraws the
      /// canvas and 13 rewrites the bonus text. Values must be boxed as the exact member type, or
      /// the unboxing cast throws; an unknown token throws FastAccessException.
      /// </summary>
      void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
      {
         unchecked
         {
            if (level != 0)
            {
               base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
else
            {
               switch (token)
               {
                  case 1:
                  {
                     this._percent = (float)value;
                     break;
                  }
                  
                  case 2:
                  {
                     this._comboCount = (int)value;
                     break;
                  }
                  
                  case 3:
                  {
                     this._damageBonus = (float)value;
                     break;
                  }
                  
                  case 4:
                  {
                     this.mc_bgCanvas = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                     break;
                  }
                  
                  case 5:
                  {
                     this.mc_bgEmpty = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 6:
                  {
                     this.mc_bgFull = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 7:
                  {
                     this.tf_label = (global::UserInterface.Components.TextBase)value;
                     break;
                  }
                  
                  case 8:
                  {
                     this.tf_value = (global::UserInterface.Components.BitmapText)value;
                     break;
                  }
                  
                  case 9:
                  {
                     this.tf_bonus = (global::UserInterface.Components.TextBase)value;
                     break;
                  }
                  
                  case 10:
                  {
                     this.mc_valueHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                     break;
                  }
                  
                  case 11:
                  {
                     this.ComboCount = (int)value;
                     break;
                  }
                  
                  case 12:
                  {
                     this.Percent = (float)value;
                     break;
                  }
                  
                  case 13:
                  {
                     this.DamageBonus = (float)value;
                     break;
                  }
                  
                  default:
                  {
                     throw new global::Ixtarex.Aspects.FastAccessException(token);
                  }
                  
               }
            }
         }
      }
      
      /// <summary>
      /// Reads a member using the same level and token scheme as SetFastValue; value-type fields
      /// are returned boxed, and tokens 11 to 13 read through the getters.
      /// </summary>
      object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
      {
         unchecked
         {
            if (level != 0)
            {
               return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
else
            {
               switch (token)
               {
                  case 1:
                  {
                     return this._percent;
                  }
                  
                  case 2:
                  {
                     return this._comboCount;
                  }
                  
                  case 3:
                  {
                     return this._damageBonus;
                  }
                  
                  case 4:
                  {
                     return this.mc_bgCanvas;
                  }
                  
                  case 5:
                  {
                     return this.mc_bgEmpty;
                  }
                  
                  case 6:
                  {
                     return this.mc_bgFull;
                  }
                  
                  case 7:
                  {
                     return this.tf_label;
                  }
                  
                  case 8:
                  {
                     return this.tf_value;
                  }
                  
                  case 9:
                  {
                     return this.tf_bonus;
                  }
                  
                  case 10:
                  {
                     return this.mc_valueHolder;
                  }
                  
                  case 11:
                  {
                     return this.ComboCount;
                  }
                  
                  case 12:
                  {
                     return this.Percent;
                  }
                  
                  case 13:
                  {
                     return this.DamageBonus;
                  }
                  
                  default:
                  {
                     throw new global::Ixtarex.Aspects.FastAccessException(token);
                  }
                  
               }
            }
         }
      }
      
      /// <summary>
      /// Filled on the first aum call and shared by all instances; its numbers must match the case
      /// labels in both switches above.
      /// </summary>
      private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

      /// <summary>
      /// Turns a type-and-member key into an encoded token, with the map built inside the type lock
      /// that Synchronized takes on a static method. A key not found here goes to ContainerBase.brj
      /// with the level raised by one. A match returns the token ORed with the level shifted left
      /// 24 bits: token 12 at level 0 gives 12, and at level 2 gives 12 | 0x2000000.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      protected static int aum(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
      {
         if (__FastAccessMap == null)
         {
            global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> dict = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>();
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "_percent")] = 1;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "_comboCount")] = 2;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "_damageBonus")] = 3;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "mc_bgCanvas")] = 4;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "mc_bgEmpty")] = 5;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "mc_bgFull")] = 6;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "tf_label")] = 7;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "tf_value")] = 8;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "tf_bonus")] = 9;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "mc_valueHolder")] = 10;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "ComboCount")] = 11;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "Percent")] = 12;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDComboText", "DamageBonus")] = 13;
            __FastAccessMap = dict;
         }
         
         if (!__FastAccessMap.TryGetValue(fastTokenKey, out int token))
         {
            return global::UserInterface.Components.ContainerBase.brj(fastTokenKey, level + 1);
         }
else
         {
            return token | (level << 24);
         }
         
      }

 

 

   }
}
