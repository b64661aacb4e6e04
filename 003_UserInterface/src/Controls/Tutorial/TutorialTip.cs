/*
 * Shows a tutorial speech bubble with a portrait, wrapped tip text and an optional tap-to-continue
 * prompt, fading it in and out. The constructor builds all parts, and setting StringID swaps the
 * text and refits the background and glow to it. Show parses TextPositionParams into a named row
 * and pixel offsets, places the tip and the prompt from them, and fades in. Hide clears that
 * parsed state and fades out. GetOppositePosition reports the other row from the stored state, and
 * the IFastAccess members read and write members by integer token, with blx mapping names to
 * tokens.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Components;


namespace UserInterface.Controls.Tutorial
{  
    public class TutorialTip : Control, IFastAccess 
    {
        #region Members
        /// <summary>
        /// Names that Show accepts as a row; matching is exact and case-sensitive.
        /// </summary>
        string[] _positionValues = { "Top", "Middle", "Bottom" };
        /// <summary>
        /// Row set by the last parsed position name, or empty when none was given; both Show and
        /// Hide reset it.
        /// </summary>
        string _textPosition;
        /// <summary>
        /// Pixel offsets parsed from "X:" and "Y:" parameters and added to the row's base position.
        /// </summary>
        int _textOffsetX;
        int _textOffsetY;
        #endregion
        
        #region Accessors
        public string StringID
        {
            get { return tf_tip.StringID; }
            
            set
            { 
                tf_tip.StringID = value;
                
                // Background height follows the text at 130 more than TextHeight. A 90-high text
                // gives 220 and Y = -110 + 164 = 54.
                mc_background.ResizedHeight = tf_tip.TextHeight + 130;
                mc_background.Y = mc_background.ResizedHeight * -0.5f + 164;
                
                // The glow sits 50 above the background's bottom edge, so it moves with every text
                // change.
                mc_glow.Y = mc_background.Y + mc_background.Height - 50;
            }
        }

        /// <summary>
        /// Show parses each entry as a row name or an "X:n" or "Y:n" offset; any other entry is
        /// ignored.
        /// </summary>
        public string[] TextPositionParams { get; set; }

        public bool IsHUDStep { get; set; }

        public bool ShowClickAnywhere
        {
            get  { return tf_clickAnywhere.Visible; } 
            set
            { 
                tf_clickAnywhere.Visible = value ;
            }
        }
        #endregion
        #region Components
        TextBase tf_clickAnywhere;
        TextBase tf_tip;
        BitmapBase mc_portrait;
        NineSliceBase mc_background;
        BitmapBase mc_glow;
        #endregion
        #region  Constructor
        public TutorialTip()
        {
            Visible = true;
            // Starts transparent; Show fades it in.
            Alpha = 0f;

            mc_background = 
            new NineSliceBase( 
                menuTutorial.tutorial_bark, 
                1100f, 
                220f,
                2f            );

            mc_background.Name = "mc_background";
            mc_background.X = 50f;
            mc_background.Y = -55f;
            AddChild( mc_background );

            mc_glow = new BitmapBase( menuTutorial.tutorial_glow );
            mc_glow.Name = "mc_glow";
            mc_glow.X = 0f;
            mc_glow.Y = 115f;
            // The glow width copies the background's initial width; later text changes only move
            // its Y.
            mc_glow.Width = mc_background.Width;
            AddChild( mc_glow );
            
            mc_portrait = new BitmapBase( menuTutorial.tutorial_boonSister );
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = -120f;
            mc_portrait.Y = -100f;
            AddChild( mc_portrait );

            tf_tip = new TextBase ();
            tf_tip.Name = "tf_tip";
            tf_tip.X = 180f;
            tf_tip.Y = 160f;
            tf_tip.FontName = "Roboto";
            tf_tip.FontSize = 40;
            tf_tip.TextColor = 0xa1bffe;
            tf_tip.Width = 900;
            tf_tip.UseDefaultShadow = false;
            tf_tip.Multiline = true;
            tf_tip.AntiSpillType = AntiSpillType.AUTOADJUSTBIAS;
            AddChild( tf_tip );

            tf_clickAnywhere = new TextBase();
            tf_clickAnywhere.Name = "tf_clickAnywhere";
            tf_clickAnywhere.X = 180f;
            // Initial Y only; Show moves the prompt above or below the background depending on the
            // row.
            tf_clickAnywhere.Y = 480f;
            tf_clickAnywhere.Width =  900;
            tf_clickAnywhere.FontName = "BebasNeue";
            tf_clickAnywhere.FontSize = 60;
            tf_clickAnywhere.TextColor = 0xeaecf6;
            tf_clickAnywhere.StringID = "tutorial.tap_to_continue";
            // The prompt's hit rectangle is a 2-by-2 area at (-10000, -10000), far from where it
            // is drawn.
            tf_clickAnywhere.HitRect = new Rectangle ( -10000f, -10000f, 2f, 2f );
            tf_clickAnywhere.UseDefaultShadow = true;
            tf_clickAnywhere.Visible = false;
            AddChild( tf_clickAnywhere );

            // The tip's own hit rectangle is set the same way.
            HitRect = new Rectangle ( -10000f, -10000f, 2f, 2f );
            
            RemovedFromStage += OnRemoved;
        }


        void OnRemoved( object sender, EventArgs e)
        {
            // Detaches itself on the first removal from stage and does nothing else.
            RemovedFromStage -= OnRemoved;
        }
        #endregion
        #region Public Methods
        public override void Show()
        {
            // Parsed state is cleared first so values from an earlier Show don't carry over.
            _textOffsetX = 0;
            _textOffsetY = 0;
            _textPosition = "";

            if( TextPositionParams != null )
            {
                foreach ( string param in TextPositionParams ) 
                {
                    // A position name sets the row; if several are given, the last one wins.
                    if( _positionValues.Contains( param ) )
                    {
                        _textPosition = param; 
                        continue;
                    }

                    // The prefix may appear anywhere, but the first two characters are removed
                    // before parsing, so "X:40" gives 40 and "Y:-30" gives -30. Text that isn't an
                    // integer makes Convert.ToInt32 throw. "X:" is checked first, so an entry
                    // containing both prefixes sets only X.
                    if ( param.IndexOf( "X:" ) >= 0 )
                    {
                        _textOffsetX = Convert.ToInt32( param.Remove( 0, 2 ) );
                        continue;
                    }

                    if ( param.IndexOf( "Y:" ) >= 0 )
                    {
                        _textOffsetY = Convert.ToInt32( param.Remove( 0, 2 ) );
                        continue;
                    }
                }
            }

            // Horizontal base of 530 plus the offset, the same for every row.
            X = 530 + _textOffsetX;

            switch (_textPosition) 
            {
                case "Top":
                    
                    Y = 120 + _textOffsetY;
                    // For Top and Middle the prompt goes 10 below the background's bottom edge.
                    tf_clickAnywhere.Y = mc_background.Y + mc_background.Height + 10;

                break;

                case "Middle":

                    Y = 380 + _textOffsetY;
                    tf_clickAnywhere.Y = mc_background.Y + mc_background.Height + 10;
                break;

                case "Bottom":

                    // Example: the parameters "Bottom" and "Y:-30" give Y = 820, with the prompt
                    // 10 above the background's top.
                    Y = 850+ _textOffsetY;
                    tf_clickAnywhere.Y = mc_background.Y - 10;
                    break;

                default:

                    // With no recognised row, HUD steps go to Bottom and all others to Top;
                    // _textPosition stays empty in this case.
                    if ( IsHUDStep == false )
                    {
                        goto case "Top";
                    }
                    goto case "Bottom";
            }
            
            Tween.To( this, 350f, new { Alpha = 1 } );
        }


        public override void Hide()
        {
            // Hide doesn't set Visible to false; it only clears the parsed state and fades Alpha
            // to 0.
            _textOffsetX = 0;
            _textOffsetY = 0;
            _textPosition = "";

            Tween.To( this, 350f, new { Alpha = 0 } );
        }


        public string GetOppositePosition()
        {
            // Based on the stored row, not the drawn one. Bottom gives Top. An empty row gives Top
            // for HUD steps (drawn at Bottom) and Bottom for others (drawn at Top), and Middle
            // follows the same HUD rule. After Hide the row is empty, so only the HUD rule
            // applies.
            if(_textPosition == "Bottom")
            {
                return "Top";
            }

            return ( IsHUDStep == false ) ? "Bottom" : "Top" ;
        }
        #endregion
        #region Fast Access
        /// <summary>
        /// Built once by blx.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue( int token, int level, object value )
        {
          // A nonzero level passes the request, one level lower, to __n93c51a8a61f0a7dde6eca4fe.
          if (level != 0)
          {
	          __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
	          return;
          }            
          switch (token)
          {	
	          case 1:
		          _textPosition = (string)value;
	          return; 
	          case 2:
		          _textOffsetX = (int)value;
	          return; 
	          case 3:
		          _textOffsetY = (int)value;
	          return; 
	          case 4:
		          tf_clickAnywhere = (TextBase)value;
	          return; 
	          case 5:
		          tf_tip = (TextBase)value;
	          return; 
	          case 6:
		          mc_portrait = (BitmapBase)value;
	          return; 
	          case 7:
		          mc_background = (NineSliceBase)value;
	          return; 
	          case 8:
		          mc_glow = (BitmapBase)value;
	          return; 
	          // Token 9 goes through the StringID setter, so it also refits the background and
	          // glow; token 11 toggles the prompt's visibility.
	          case 9:
		          StringID = (string)value;
	          return; 
	          case 10:
		          IsHUDStep = (bool)value;
	          return; 
	          case 11:
		          ShowClickAnywhere = (bool)value;
	          return; 
	          default:
	          // Tokens outside 1 to 11 throw FastAccessException.
	          throw new FastAccessException(token);
	          
          }            
        }

        object IFastAccess.GetFastValue( int token, int level )
        {
          if (level != 0)
          {
	          // Same level rule, passing to __n7e112281d370f3d69a0cd4d1.
	          return __n7e112281d370f3d69a0cd4d1(token, level - 1);
          }
          switch (token)
          {
	          case 1:
		          return _textPosition;
	          case 2:
		          return _textOffsetX;
	          case 3:
		          return _textOffsetY;
	          case 4:
		          return tf_clickAnywhere;
	          case 5:
		          return tf_tip;
	          case 6:
		          return mc_portrait;
	          case 7:
		          return mc_background;
	          case 8:
		          return mc_glow;
	          case 9:
		          return StringID;
	          case 10:
		          return IsHUDStep;
	          case 11:
		          return ShowClickAnywhere;
	          default:
	          throw new FastAccessException(token);
	          
          }            
        }

        
        /// <summary>
        /// Synchronized on a static method, so callers are serialised on the type while the map is
        /// built and read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected new static int blx(FastTokenKey fastTokenKey, int level)
        {
          if (__FastAccessMap == null)
          {
	          __FastAccessMap = new Dictionary<FastTokenKey, int>(11)
	          {
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "_textPosition"), 1},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "_textOffsetX"), 2},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "_textOffsetY"), 3},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "tf_clickAnywhere"), 4},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "tf_tip"), 5},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "mc_portrait"), 6},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "mc_background"), 7},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "mc_glow"), 8},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "StringID"), 9},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "IsHUDStep"), 10},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialTip", "ShowClickAnywhere"), 11},
	          };
          }            
          int token;
          if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
          {
	          // Unknown keys go to Control.__ne3d4c169e652bd281002979e with the level raised by
	          // one.
	          token = Control.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
          }
          else
          {
	          // Found keys carry the level in bits 24 and up: level 2 with token 5 gives
	          // 0x02000005.
	          token |= level << 24;
          }
          return token;
        }
        #endregion
    }
}
