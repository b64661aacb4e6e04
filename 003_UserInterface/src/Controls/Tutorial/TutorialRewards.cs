/*
 * Shows a tutorial panel that lists reward items under a title, centred on its own origin, and
 * fades it in and out. Init builds the background, glow, list and title once. Show then sizes and
 * places all of them from Rewards.Count and _rewardWidth. The list calls back to create each item
 * and to fill it from Rewards by index. Hide fades the panel out and hides it when the tween
 * completes, and the IFastAccess members read and write fields by integer token, with blw mapping
 * a type-and-member key to that token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;


namespace UserInterface.Controls.Tutorial
{  
    public class TutorialRewards : ContainerBase, IFastAccess
    {
        #region  Members
        /// <summary>
        /// Side length of each square reward item. Every size in Show and the item spacing come
        /// from it, so setting it (also reachable as fast-access token 1) rescales the whole
        /// layout.
        /// </summary>
        float _rewardWidth = 150f;
        #endregion
        
        #region  Accessors
        /// <summary>
        /// Gap between items and at each outer edge, always half the item width: 75 with the
        /// default 150.
        /// </summary>
        float _rewardPadding{ get { return  _rewardWidth * 0.5f; } }
        
        public string TextPosition { get; set; }
        public List< RewardVO > Rewards { get; set; }
        #endregion
        #region  Components
        TextBase tf_title;
        ListBase list_rewards;
        NineSliceBase mc_background;
        BitmapBase mc_glow;
        #endregion
        #region  Constructor
        public TutorialRewards() 
        { }

        protected override void Init()
        {
            base.Init();
            
            // Setup
            Visible = true;
            // Starts fully transparent so the tween in Show fades it in.
            Alpha = 0f;
            
            // Background
            mc_background = 
            new NineSliceBase( 
                menuTutorial.tutorial_bark,
                200f, 
                100f,
                2f            );
            
            mc_background.Name = "mc_background";
            AddChild( mc_background );
            
            // Glow
            mc_glow = new BitmapBase( menuTutorial.tutorial_glow );
            mc_glow.Name = "mc_glow";
            AddChild( mc_glow );
            
            // List Rewards
            list_rewards = new ListBase();
            list_rewards.Name = "list_rewards";
            // The list asks this handler for each display item; items are filled later by
            // RewardsItemDataHandler.
            list_rewards.CreateItemFunction = RewardsItemCreationHandler;
            AddChild( list_rewards );
            
            // Title
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            // Title box is 550 wide starting at -275, so it is centred horizontally on the panel
            // origin.
            tf_title.X = -275f;
            tf_title.Width = 550f;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
            tf_title.TextColor = 16768374u;
            tf_title.UseDefaultShadow = true;
            tf_title.StringID = "menu.common_rewards";
            AddChild( tf_title );
        }


        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Kept paired with the removal in UnregisterEventListeners.
            list_rewards.ItemData += RewardsItemDataHandler;
        }


        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_rewards.ItemData -= RewardsItemDataHandler;
        }
        #endregion
        #region  Public Methods
        public override void Show()
        {
            X = 1024;
            // Any TextPosition other than exactly "Bottom", including null, uses the upper row at
            // 320.
            Y = TextPosition == "Bottom" ? 850 : 320;

            // Rewards must be set before Show: the item count comes from it, and the data handler
            // indexes it by item index.
            list_rewards.ItemCount = Rewards.Count;
            
            // The width leaves one padding before each item plus one at the end. With three
            // rewards and width 150 it is 75 + 225 * 3 = 750, and the height is 300.
            mc_background.Resize(
                _rewardPadding + ( _rewardWidth + _rewardPadding ) * Rewards.Count, 
                _rewardWidth * 2 );
            
            // Centres the background on the panel origin: for 750 by 300 it spans X -375 to 375
            // and Y -150 to 150.
            mc_background.X = mc_background.Width * -0.5f;
            mc_background.Y = mc_background.Height * -0.5f;

            // The list starts one padding inside the left edge (-300 in the example) and is
            // vertically centred for items _rewardWidth high. The last item, at 450 in the list,
            // ends at 300, leaving 75 before the right edge.
            list_rewards.X = mc_background.X + _rewardPadding;
            list_rewards.Y = _rewardWidth * -0.5f;

            mc_glow.X = mc_background.X;
            // The glow is laid 50 above the background's bottom bound, measured in this panel's
            // coordinates (100 in the example).
            mc_glow.Y = mc_background.GetBounds( this ).Bottom - 50f;
            mc_glow.Width =  mc_background.Width;

            tf_title.Y = mc_background.Y - 20f;
            
            Visible = true;
            Alpha = 0f;
            Tween.To( this, 350f, new { Alpha = 1 } );
        }


        public override void Hide()
        {
            // The tween is created with _cancellationToken, and HideEnd runs when it completes.
            Tween.To( this, 350f, new { Alpha = 0 }, _cancellationToken ).Complete += HideEnd;
        }


        /// <summary>
        /// Detaches itself from the tween that raised Complete, then hides the panel; Show sets
        /// Visible back to true.
        /// </summary>
        void HideEnd( object sender)
        {
            ( ( Tween )sender ).Complete -= HideEnd;
            
            Visible = false;
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Creates a square item for the index, placed at (width + padding) * index in list
        /// coordinates: 0, 225 and 450 for three items.
        /// </summary>
        DisplayObject RewardsItemCreationHandler( int itemIndex, object[] args )
        {
           return new TutorialRewardItem( _rewardWidth, _rewardWidth )
           { 
               Name = "item_" + itemIndex, 
               X = ( _rewardWidth + _rewardPadding ) * itemIndex,
               
               SfxTouchEnd = null
           };
        }

        void RewardsItemDataHandler( object sender, ListViewItemEventArgs e )
        {
            TutorialRewardItem item = e.DisplayItem as TutorialRewardItem;

            item.RewardVO = Rewards[ e.ItemIndex ];

            item.Show();
        }
        #endregion
        #region Fast Access
        /// <summary>
        /// Built lazily by blw. It maps a type-and-member key to the token used by SetFastValue and
        /// GetFastValue.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue( int token, int level, object value )
        {
          // A nonzero level passes the request, one level lower, to __n93c51a8a61f0a7dde6eca4fe;
          // only level 0 reaches this class's switch.
          if (level != 0)
          {
	          __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
	          return;
          }            
          switch (token)
          {	
	          case 1:
		          _rewardWidth = (float)value;
	          return; 
	          case 2:
		          tf_title = (TextBase)value;
	          return; 
	          case 3:
		          list_rewards = (ListBase)value;
	          return; 
	          case 4:
		          mc_background = (NineSliceBase)value;
	          return; 
	          case 5:
		          mc_glow = (BitmapBase)value;
	          return; 
	          // Token 6 is _rewardPadding, which is derived from _rewardWidth, so setting it
	          // changes nothing.
	          case 6:
	          return; 
	          case 7:
		          TextPosition = (string)value;
	          return; 
	          case 8:
		          Rewards = (List<RewardVO>)value;
	          return; 
	          default:
	          // Tokens outside 1 to 8 throw FastAccessException.
	          throw new FastAccessException(token);
	          
          }            
        }

        object IFastAccess.GetFastValue( int token, int level )
        {
          if (level != 0)
          {
	          // Same level rule as SetFastValue, passing to __n7e112281d370f3d69a0cd4d1.
	          return __n7e112281d370f3d69a0cd4d1(token, level - 1);
          }
          switch (token)
          {
	          case 1:
		          return _rewardWidth;
	          case 2:
		          return tf_title;
	          case 3:
		          return list_rewards;
	          case 4:
		          return mc_background;
	          case 5:
		          return mc_glow;
	          case 6:
		          // Returns the computed padding, half the current width.
		          return _rewardPadding;
	          case 7:
		          return TextPosition;
	          case 8:
		          return Rewards;
	          default:
	          throw new FastAccessException(token);
	          
          }            
        }

        
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent callers can't both
        /// build __FastAccessMap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected new static int blw(FastTokenKey fastTokenKey, int level)
        {
          if (__FastAccessMap == null)
          {
	          __FastAccessMap = new Dictionary<FastTokenKey, int>(8)
	          {
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "_rewardWidth"), 1},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "tf_title"), 2},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "list_rewards"), 3},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "mc_background"), 4},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "mc_glow"), 5},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "_rewardPadding"), 6},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "TextPosition"), 7},
		          { new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Tutorial.TutorialRewards", "Rewards"), 8},
	          };
          }            
          int token;
          if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
          {
	          // Keys not declared here are looked up through ContainerBase.brj with the level
	          // raised by one.
	          token = ContainerBase.brj(fastTokenKey, level + 1);
          }
          else
          {
	          // For keys found here, the level goes into bits 24 and up above the token: level 1
	          // with token 3 gives 0x01000003.
	          token |= level << 24;
          }
          return token;
        }

        
        #endregion
    }
}
