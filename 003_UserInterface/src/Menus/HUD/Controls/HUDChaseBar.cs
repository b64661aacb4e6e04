/*
 * Draws a horizontal chase progress bar inside the HUDObjectives panel: an empty track, a full
 * strip whose horizontal scale follows Percent, a glow strip pinned to the full strip's right end,
 * a pivot icon that rides that end, a destination icon at a fixed X, and barricade markers placed
 * by ratio. The constructor builds the pieces in order and records their unscaled widths, and the
 * Percent setter later re-lays the full strip, glow and pivot from those widths. SetFastValue,
 * GetFastValue and aul give numbered access to the fields and properties. aul builds a static map,
 * on first use, from type-and-member keys to the numbers used in those switches.
 */
#pragma warning disable 109

namespace UserInterface.Menus.HUD.Controls
{
   public class HUDChaseBar : global::UserInterface.Menus.HUD.Controls.HUDObjectives, global::Ixtarex.Aspects.IFastAccess
   {
      
      protected float _barWidth = 0;
      
      /// <summary>
      /// Width of mc_barFull taken when it is built, before any Percent scaling; AddBarricade
      /// multiplies it by a ratio, so markers keep their place however far the strip is filled.
      /// </summary>
      protected float _barFullWidth = 0;
      
      protected float _percent = 0;
      
      /// <summary>
      /// Width of the glow sprite as first built; the Percent setter uses it as the threshold below
      /// which the glow is narrowed to the filled width.
      /// </summary>
      protected float _glowWidth = 0;
      
      /// <summary>
      /// Number of barricade markers. AddBarricade raises it by one per marker, while the
      /// Barricades setter only overwrites the number and adds or removes no sprites.
      /// </summary>
      protected int _barricades = 0;
      
      /// <summary>
      /// Container for every bar piece, placed at (-40, 130) inside mc_content; all the other mc_
      /// sprites here are its children, so moving it moves the whole bar.
      /// </summary>
      protected global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_bar;
      
      protected global::UserInterface.Components.AssetBase mc_barEmpty;
      
      protected global::UserInterface.Components.AssetBase mc_barFull;
      
      protected global::UserInterface.Components.AssetBase mc_glow;
      
      protected global::UserInterface.Components.AssetBase mc_pivot;
      
      protected global::UserInterface.Components.AssetBase mc_dest;
      

 

      /// <summary>
      /// Fill fraction applied directly as mc_barFull's ScaleX; the setter does not clamp it, so
      /// the caller keeps it in the range it wants drawn, normally 0 to 1.
      /// </summary>
      public virtual float Percent
      {
         get
         {
            return this._percent;
         }
         
         set
         {
            // An unchanged value returns here without any layout.
            if (this._percent == value)
            {
               return;
            }
            
            this._percent = value;
            this.mc_barFull.ScaleX = this._percent;
            // Centres the pivot icon on the right end of the scaled strip: with the strip now 150
            // wide and the pivot 30 wide, X is 150 - 15 = 135.
            this.mc_pivot.X = this.mc_barFull.Width + (this.mc_pivot.Width * -0.5f);
            
            // While the filled part is no wider than the glow's natural width, the glow is
            // narrowed to match so its left edge stays at X 0; once wider, ScaleX 1 returns it to
            // its natural size.
            if (this.mc_barFull.Width <= this._glowWidth)
            {
               this.mc_glow.Width = this.mc_barFull.Width;
            }
else
            {
               this.mc_glow.ScaleX = (float)(1);
            }
            
            
            // Right-aligns the glow with the strip's end. With _glowWidth 40, a strip 30 wide
            // gives a glow 30 wide at X 0, and a strip 150 wide gives a glow 40 wide at X 110.
            this.mc_glow.X = this.mc_barFull.Width - this.mc_glow.Width;
         }
         
      }
      
      public int Barricades
      {
         get
         {
            return this._barricades;
         }
         
         set
         {
            this._barricades = value;
         }
         
      }
      

      public HUDChaseBar() : base()
      {
         // Sets the inherited background height to 220 and moves the objectives text to Y 35; the
         // bar itself is placed lower, at Y 130.
         this.mc_background.ResizedHeight = (float)220;
         this.tf_objectives.Y = (float)35;
         this.mc_bar = new global::Ixtarex.Engine.UI.Flash.Display.Sprite();
         this.mc_bar.Name = "mc_bar";
         this.mc_content.AddChild(this.mc_bar);
         this.mc_barEmpty = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_bar_empty, 0.5f, false);
         this.mc_barEmpty.Name = "mc_barEmpty";
         this.mc_barEmpty.ScaleX = (float)(2);
         this.mc_barEmpty.ScaleY = (float)(2);
         // Uses the height after the doubling on the two lines above, so the track is centred
         // vertically on mc_bar's origin; the other pieces centre the same way with Height * -0.5.
         this.mc_barEmpty.Y = this.mc_barEmpty.Height * -0.5f;
         this.mc_bar.AddChild(this.mc_barEmpty);
         this.mc_barFull = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_bar_full);
         this.mc_barFull.Name = "mc_barFull";
         // _barWidth is read here, before mc_barFull is added as a child, so it reflects only the
         // children already in mc_bar. AddBarricade positions markers against _barFullWidth, not
         // against this value.
         this._barWidth = this.mc_bar.Width;
         this.mc_barFull.Y = this.mc_barFull.Height * -0.5f;
         // Lines up the empty track's right edge with the full strip's right edge (the full strip
         // sits at X 0), so any extra width of the track extends to the left of X 0.
         this.mc_barEmpty.X = -(this.mc_barEmpty.Width - this.mc_barFull.Width);
         this.mc_bar.AddChild(this.mc_barFull);
         this._barFullWidth = this.mc_barFull.Width;
         this.mc_glow = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_bar_progress);
         this.mc_glow.Name = "mc_glow";
         this.mc_glow.Y = this.mc_glow.Height * -0.5f;
         this.mc_glow.X = this.mc_barFull.Width - this.mc_glow.Width;
         // Read before the closing Percent = 0 call narrows the glow, so this holds the glow's
         // natural width.
         this._glowWidth = this.mc_glow.Width;
         this.mc_bar.AddChild(this.mc_glow);
         this.mc_dest = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_icon_crystal);
         this.mc_dest.Name = "mc_dest";
         this.mc_dest.Y = this.mc_dest.Height * -0.5f;
         // Placed at a fixed X that does not depend on the measured widths.
         this.mc_dest.X = 298f;
         this.mc_bar.AddChild(this.mc_dest);
         this.mc_pivot = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_icon_boss);
         this.mc_pivot.Name = "mc_pivot";
         // A Y of minus its own height puts the pivot icon's bottom edge on the bar's centre line,
         // so the icon stands above the bar.
         this.mc_pivot.Y = -this.mc_pivot.Height;
         this.mc_pivot.X = this.mc_barFull.Width + (this.mc_pivot.Width * -0.5f);
         this.mc_bar.AddChild(this.mc_pivot);
         this.mc_bar.X = -40;
         this.mc_bar.Y = (float)130;
         // Priming _percent to 1 makes the following assignment of 0 differ from the stored value,
         // so it gets past the equality check and runs the layout for an empty bar.
         this._percent = 1;
         this.Percent = 0;
      }
      

      /// <summary>
      /// Adds one marker sprite at the given fraction of the full strip's width and raises the
      /// count. Each call adds a new child, so two calls with the same ratio stack two markers, and
      /// no code here removes them.
      /// </summary>
      public virtual void AddBarricade(float ratio)
      {
         global::UserInterface.Components.AssetBase mc = new global::UserInterface.Components.AssetBase(global::UserInterface.Assets.menuHUD.hud_chase_icon_block);
         mc.Name = "mc_barricade";
         mc.Y = -mc.Height * 0.5f;
         // Centres the marker on the ratio point. For example, with _barFullWidth 300, ratio 0.25 and
         // a marker 20 wide, X is 75 - 10 = 65.
         mc.X = this._barFullWidth * ratio - mc.Width * 0.5f;
         this.mc_bar.AddChild(mc);
         this._barricades++;
      }
      
      /// <summary>
      /// Writes a member chosen by number. A non-zero level goes to the base class with the level
      /// reduced by one; at level 0 the token picks the member. Tokens 1 to 11 assign fields with
      /// no relayout, while 12 and 13 run the property setters, so 12 redraws the bar. The value
      /// must be boxed as the exact member type, because unboxing, for example, a boxed double to
      /// float throws InvalidCastException. An unknown token throws FastAccessException.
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
                     this._barWidth = (float)value;
                     break;
                  }
                  
                  case 2:
                  {
                     this._barFullWidth = (float)value;
                     break;
                  }
                  
                  case 3:
                  {
                     this._percent = (float)value;
                     break;
                  }
                  
                  case 4:
                  {
                     this._glowWidth = (float)value;
                     break;
                  }
                  
                  case 5:
                  {
                     this._barricades = (int)value;
                     break;
                  }
                  
                  case 6:
                  {
                     this.mc_bar = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                     break;
                  }
                  
                  case 7:
                  {
                     this.mc_barEmpty = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 8:
                  {
                     this.mc_barFull = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 9:
                  {
                     this.mc_glow = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 10:
                  {
                     this.mc_pivot = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 11:
                  {
                     this.mc_dest = (global::UserInterface.Components.AssetBase)value;
                     break;
                  }
                  
                  case 12:
                  {
                     this.Percent = (float)value;
                     break;
                  }
                  
                  case 13:
                  {
                     this.Barricades = (int)value;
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
      /// come back boxed.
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
                     return this._barWidth;
                  }
                  
                  case 2:
                  {
                     return this._barFullWidth;
                  }
                  
                  case 3:
                  {
                     return this._percent;
                  }
                  
                  case 4:
                  {
                     return this._glowWidth;
                  }
                  
                  case 5:
                  {
                     return this._barricades;
                  }
                  
                  case 6:
                  {
                     return this.mc_bar;
                  }
                  
                  case 7:
                  {
                     return this.mc_barEmpty;
                  }
                  
                  case 8:
                  {
                     return this.mc_barFull;
                  }
                  
                  case 9:
                  {
                     return this.mc_glow;
                  }
                  
                  case 10:
                  {
                     return this.mc_pivot;
                  }
                  
                  case 11:
                  {
                     return this.mc_dest;
                  }
                  
                  case 12:
                  {
                     return this.Percent;
                  }
                  
                  case 13:
                  {
                     return this.Barricades;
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
      /// Filled on the first aul call and shared by all instances; its numbers must match the case
      /// labels in both switches above, so a new member needs an entry in all three places.
      /// </summary>
      private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

      /// <summary>
      /// Turns a type-and-member key into an encoded token. Synchronized on a static method locks
      /// on the type, so two threads cannot build the map at once. A key not found here goes to
      /// HUDObjectives.auw with the level raised by one. A match returns the token in the low 24
      /// bits with the level above them: token 3 at level 1 gives 3 | 0x1000000 = 16777219.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      protected static int aul(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
      {
         if (__FastAccessMap == null)
         {
            global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> dict = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>();
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "_barWidth")] = 1;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "_barFullWidth")] = 2;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "_percent")] = 3;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "_glowWidth")] = 4;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "_barricades")] = 5;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_bar")] = 6;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_barEmpty")] = 7;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_barFull")] = 8;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_glow")] = 9;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_pivot")] = 10;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "mc_dest")] = 11;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "Percent")] = 12;
            dict[new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChaseBar", "Barricades")] = 13;
            __FastAccessMap = dict;
         }
         
         if (!__FastAccessMap.TryGetValue(fastTokenKey, out int token))
         {
            return global::UserInterface.Menus.HUD.Controls.HUDObjectives.auw(fastTokenKey, level + 1);
         }
else
         {
            return token | (level << 24);
         }
         
      }

 

 

   }
}
