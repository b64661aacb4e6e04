/*
 * Builds and drives a champion portrait tile. The constructor assembles a fixed tree of display
 * children under a holder sprite, and the property setters show, hide or restyle those children.
 * Assigning ChampionVO calls RefreshData, which pushes the record's element, portrait, stars,
 * level and flags through the same setters and then restacks the corner icons according to which
 * ones are visible. The Portrait setter starts LoadPortrait, which loads a local bitmap or awaits
 * an async image load, restarts if the portrait changed during the load, and falls back to a
 * per-element placeholder on failure. Init and Destroy add and remove the hold and tap handlers: a
 * hold opens a preview menu, and a tap does the same only when UseTapEvent is set.
 */
using UserInterface.Managers;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Assets;
using Ixtarex.Aspects;
using UserInterface.Controls.StarComponent;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;

namespace UserInterface.Controls.ChampionPortraitItem
{
  /// <summary>
  /// Most setters store a backing field and then immediately update a child display object. The
  /// constructor creates every child before it calls any setter, and that order must be kept.
  /// </summary>
  public class ChampionPortraitItem : ButtonBase
  {
    /// <summary>
    /// The offsets of the empty background from the holder, in unscaled units. The same values also
    /// appear as the literals 35 and 39 in HolderScale and in the constructor.
    /// </summary>
    private const float EMPTY_BG_OFFSET_X = 35f;
    private const float EMPTY_BG_OFFSET_Y = 39f;
    private bool _useTapEvent;
    protected ChampionVO _championVO;
    private bool _isHoldDisabled;
    private bool _isEmpty;
    private bool _isLocked;
    private bool _isLending;
    protected bool _isGrayedOut;
    private bool _isMainSelected;
    private bool _isSelectedIconInverted;
    private string _portrait;
    private Game.Element _element;
    private int _level;
    private int _maxLevel;
    private bool _mobaIconVisible;
    private bool _showLeaderSkillIcon;
    private bool _showDebugName;
    /// <summary>
    /// Copied into mc_portraitBitmap.NativeScale only on the UseBitmapBase path of LoadPortrait,
    /// just before the bitmap loads.
    /// </summary>
    public float NativeBitmapScale = 1f;
    /// <summary>
    /// Filled in the constructor with one indicator image for each of six elements. The Element
    /// setter indexes it directly, so an element without an entry makes that setter throw
    /// KeyNotFoundException.
    /// </summary>
    protected Dictionary<Game.Element, string> _elementAssets;
    protected TextBase tf_debug;
    protected TextBase tf_level;
    protected BitmapBase mc_mainSelected;
    protected BitmapBase mc_awakenedBorder;
    protected BitmapBase mc_elementIndicator;
    protected LinearStarComponent mc_starComponent;
    protected ImageLoaderBase mc_portrait;
    protected AssetBase mc_portraitBitmap;
    protected BitmapBase mc_border;
    protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_selected;
    protected BitmapBase mc_lendingChampion;
    protected BitmapBase mc_socialRep;
    protected BitmapBase mc_locked;
    protected BitmapBase mc_leaderSkillIcon;
    protected BitmapBase mc_selectedIcon;
    protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_holder;
    protected BitmapBase mc_mobaIcon;
    protected BitmapBase mc_starComponentGradient;
    protected BitmapBase mc_emptyBackground;

    public ChampionVO ChampionVO
    {
      get
      {
        return this._championVO;
      }
      // Every assignment reruns RefreshData, even for the same object. Assigning null only
      // switches the tile to empty and leaves the previous portrait, stars and level inside the
      // hidden holder.
      set
      {
        this._championVO = value;
        this.RefreshData();
      }
    }

    public int UniqueID { get; set; }

    /// <summary>
    /// Read only by TouchHoldHandler. Because taps are routed through that handler, this flag
    /// blocks the tap path as well.
    /// </summary>
    public bool IsHoldDisabled
    {
      get
      {
        return this._isHoldDisabled;
      }
      set
      {
        this._isHoldDisabled = value;
      }
    }

    public bool IsEmpty
    {
      get
      {
        return this._isEmpty;
      }
      set
      {
        this._isEmpty = value;
        this.RefreshEmptyDisplay();
      }
    }

    public bool IsLocked
    {
      get
      {
        return this._isLocked;
      }
      // The lock icon stays hidden while lending. Setting IsLocked and IsLending in either order
      // therefore gives the same visibility.
      set
      {
        this._isLocked = value;
        this.mc_locked.Visible = this._isLocked && !this._isLending;
      }
    }

    public bool IsLending
    {
      get
      {
        return this._isLending;
      }
      set
      {
        this._isLending = value;
        this.mc_lendingChampion.Visible = this._isLending;
        // Recomputed here as well, because the lock's visibility depends on the lending flag.
        this.mc_locked.Visible = this._isLocked && !this._isLending;
      }
    }

    public bool IsGrayedOut
    {
      get
      {
        return this._isGrayedOut;
      }
      // Clearing the flag replaces the whole filter list with an empty array, so any other filter
      // on this tile is dropped too.
      set
      {
        this._isGrayedOut = value;
        if (this._isGrayedOut)
          UserInterface.Utilities.Colorize.Desaturate(this);
        else
          this.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
      }
    }

    /// <summary>
    /// Has no backing field: the overlay's visibility is the state itself.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        return this.mc_selected.Visible;
      }
      set
      {
        this.mc_selected.Visible = value;
      }
    }

    public bool IsMainSelected
    {
      get
      {
        return this._isMainSelected;
      }
      // Drives both the main-selection frame and the choice of icon in RefreshSelectedIconDisplay.
      set
      {
        this._isMainSelected = value;
        this.mc_mainSelected.Visible = this._isMainSelected;
        this.RefreshSelectedIconDisplay();
      }
    }

    public bool IsSelectedIconInverted
    {
      get
      {
        return this._isSelectedIconInverted;
      }
      set
      {
        this._isSelectedIconInverted = value;
        this.RefreshSelectedIconDisplay();
      }
    }

    public string Portrait
    {
      get
      {
        return this._portrait;
      }
      // Returns early on an equal value, so the image is not reloaded. On a change, the current
      // bitmap is cleared before the new load starts, so the old face does not linger while
      // loading.
      set
      {
        if (!(this._portrait != value))
          return;
        this.mc_portrait.Bitmap.BitmapData = null;
        this._portrait = value;
        this.LoadPortrait();
      }
    }

    public Game.Element Element
    {
      get
      {
        return this._element;
      }
      set
      {
        this._element = value;
        this.mc_elementIndicator.Img = this._elementAssets[this._element];
      }
    }

    public int Star
    {
      get
      {
        return this.mc_starComponent.Tier;
      }
      set
      {
        this.mc_starComponent.Tier = value;
      }
    }

    public int EmptyStar
    {
      get
      {
        return 2;
      }
      set
      {
      }
    }

    /// <summary>
    /// The setter refreshes the text. RefreshData writes _level directly and refreshes the text
    /// only once.
    /// </summary>
    public int Level
    {
      get
      {
        return this._level;
      }
      set
      {
        this._level = value;
        this.RefreshLevelDisplay();
      }
    }

    /// <summary>
    /// Stored only; nothing in this class displays it.
    /// </summary>
    public int MaxLevel
    {
      get
      {
        return this._maxLevel;
      }
      set
      {
        this._maxLevel = value;
      }
    }

    /// <summary>
    /// The getter reports ScaleX only.
    /// </summary>
    public float HolderScale
    {
      get
      {
        return this.mc_holder.ScaleX;
      }
      // Scales the holder uniformly. It also scales the empty background by the same factor and
      // anchors it 35 and 39 scaled units up and to the left of the holder's origin. At the
      // constructor's 0.765, the offsets become 26.775 and 29.835. HitRect and BoundsRect are not
      // recomputed here.
      set
      {
        this.mc_holder.ScaleX = this.mc_holder.ScaleY = value;
        this.mc_emptyBackground.ScaleX = this.mc_emptyBackground.ScaleY = value;
        this.mc_emptyBackground.X = this.mc_holder.X - 35f * this.mc_emptyBackground.ScaleX;
        this.mc_emptyBackground.Y = this.mc_holder.Y - 39f * this.mc_emptyBackground.ScaleY;
      }
    }

    public bool MobaIconVisible
    {
      get
      {
        return this._mobaIconVisible;
      }
      set
      {
        this._mobaIconVisible = value;
        this.mc_mobaIcon.Visible = value;
      }
    }

    public bool SocialRepVisible
    {
      get
      {
        return this.mc_socialRep.Visible;
      }
      set
      {
        this.mc_socialRep.Visible = value;
      }
    }

    public bool ShowLeaderSkillIcon
    {
      get
      {
        return this._showLeaderSkillIcon;
      }
      // The leader-skill icon is visible only when this flag is set and the current record exists
      // and has a leader skill. The stored flag lets RefreshData reapply the rule when the record
      // changes.
      set
      {
        this._showLeaderSkillIcon = value;
        BitmapBase mcLeaderSkillIcon = this.mc_leaderSkillIcon;
        int iconVisible;
        if (value)
        {
          ChampionVO championVo = this.ChampionVO;
          iconVisible = championVo == null ? 0 : (championVo.HasLeaderSkill ? 1 : 0);
        }
        else
          iconVisible = 0;
        mcLeaderSkillIcon.Visible = iconVisible != 0;
      }
    }

    public bool ShowDebugName
    {
      get
      {
        return this._showDebugName;
      }
      // This setter ignores IsEmpty, so turning it on while the tile is empty shows the text.
      // LoadPortrait sets it to true whenever a portrait is missing or fails to load, which shows
      // the HeroID text from RefreshData over the placeholder.
      set
      {
        this._showDebugName = this.tf_debug.Visible = value;
      }
    }

    /// <summary>
    /// Chooses the branch of LoadPortrait. It is read only when a load starts, so changing it does
    /// not trigger a reload.
    /// </summary>
    public bool UseBitmapBase { get; set; }

    public bool UseTapEvent
    {
      get
      {
        return this._useTapEvent;
      }
      set
      {
        this._useTapEvent = value;
      }
    }

    /// <summary>
    /// Returned by UpdateLocalBounds. Set from mc_border's bounds in the constructor and in
    /// OffsetContent.
    /// </summary>
    public Rectangle BoundsRect { get; protected set; }

    public BitmapBase StarComponentGradientAsset
    {
      get
      {
        return this.mc_starComponentGradient;
      }
      set
      {
      }
    }

    public LinearStarComponent StarAsset
    {
      get
      {
        return this.mc_starComponent;
      }
      // Replaces only the reference. The star component already added to mc_holder stays there,
      // and Star then targets the new object.
      set
      {
        this.mc_starComponent = value;
      }
    }

    public Sprite ElementAsset
    {
      get
      {
        return this.mc_elementIndicator;
      }
      set
      {
      }
    }

    public Sprite PortraitAsset
    {
      get
      {
        return this.mc_portrait;
      }
      set
      {
      }
    }

    public BitmapBase MobaIconAsset
    {
      get
      {
        return this.mc_mobaIcon;
      }
      set
      {
      }
    }

    /// <summary>
    /// Children are added in draw order, so later ones render on top. The selection overlay, the
    /// corner icons and the debug text therefore sit above the portrait and borders.
    /// </summary>
    public ChampionPortraitItem()
    {
      this._useTapEvent = false;
      this._elementAssets = new Dictionary<Game.Element, string>();
      this._elementAssets[Game.Element.DARK] = UserInterface.Assets.uiHeroPortrait.portrait_element_dark;
      this._elementAssets[Game.Element.Fire] = UserInterface.Assets.uiHeroPortrait.portrait_element_fire;
      this._elementAssets[Game.Element.LIGHT] = UserInterface.Assets.uiHeroPortrait.portrait_element_light;
      this._elementAssets[Game.Element.NATURE] = UserInterface.Assets.uiHeroPortrait.portrait_element_nature;
      this._elementAssets[Game.Element.WATER] = UserInterface.Assets.uiHeroPortrait.portrait_element_water;
      this._elementAssets[Game.Element.NEUTRAL] = UserInterface.Assets.uiHeroPortrait.portrait_element_neutral;
      // Added to this tile rather than to the holder, so hiding the holder in RefreshEmptyDisplay
      // leaves it visible.
      this.mc_emptyBackground = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_empty);
      this.mc_emptyBackground.Name = "mc_emptyBackground";
      this.AddChild(this.mc_emptyBackground);
      this.mc_holder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
      this.mc_holder.Name = "mc_holder";
      this.AddChild(this.mc_holder);
      // Both portrait displays are 210 square at (17, 17). LoadPortrait uses only one of them,
      // depending on UseBitmapBase, and the bitmap version stays hidden until one of its loads
      // succeeds.
      this.mc_portraitBitmap = new AssetBase(210, 210, true);
      this.mc_portraitBitmap.Name = "mc_portraitBitmap";
      this.mc_portraitBitmap.X = 17f;
      this.mc_portraitBitmap.Y = 17f;
      this.mc_portraitBitmap.Visible = false;
      this.mc_holder.AddChild(this.mc_portraitBitmap);
      this.mc_portrait = new ImageLoaderBase(new Rectangle(0.0f, 0.0f, 210f, 210f));
      this.mc_portrait.Name = "mc_portrait";
      this.mc_portrait.X = 17f;
      this.mc_portrait.Y = 17f;
      this.mc_holder.AddChild(this.mc_portrait);
      this.mc_starComponentGradient = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_gradient);
      this.mc_starComponentGradient.Name = "mc_starComponentGradient";
      this.mc_starComponentGradient.X = 17f;
      this.mc_starComponentGradient.Y = 190f;
      this.mc_holder.AddChild(this.mc_starComponentGradient);
      this.mc_starComponent = new LinearStarComponent(28f, false, true);
      this.mc_starComponent.Name = "mc_starComponent";
      this.mc_starComponent.X = 37f;
      this.mc_starComponent.Y = 222f;
      this.mc_starComponent.ScaleX = 0.9f;
      this.mc_starComponent.ScaleY = 0.9f;
      this.mc_starComponent.Tier = 6;
      this.mc_holder.AddChild(this.mc_starComponent);
      this.mc_border = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_bg);
      this.mc_border.Name = "mc_border";
      this.mc_holder.AddChild(this.mc_border);
      this.mc_awakenedBorder = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_bg_awaken);
      this.mc_awakenedBorder.Name = "mc_awakenedBorder";
      this.mc_awakenedBorder.Visible = false;
      this.mc_holder.AddChild(this.mc_awakenedBorder);
      // Added as a child of the awakened border, so it shows and hides with that border.
      BitmapBase glow = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_bg_awaken_glow);
      glow.Name = "mc_glow";
      glow.X = -41f;
      glow.Y = -40f;
      this.mc_awakenedBorder.AddChild(glow);
      this.mc_elementIndicator = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_element);
      this.mc_elementIndicator.Name = "mc_elementIndicator";
      this.mc_elementIndicator.X = 185f;
      this.mc_elementIndicator.Y = 197f;
      this.mc_holder.AddChild(this.mc_elementIndicator);
      // Parented to the element indicator, so the level text moves together with it.
      this.tf_level = new TextBase();
      this.tf_level.Name = "tf_level";
      this.tf_level.X = -20f;
      this.tf_level.Y = 28f;
      this.tf_level.Width = 92f;
      this.tf_level.FontName = "LatinTitle";
      this.tf_level.FontSize = 55;
      this.tf_level.TextColor = 15396086U;
      this.tf_level.Align = TextFormatAlign.Right;
      this.tf_level.UseDefaultShadow = false;
      this.mc_elementIndicator.AddChild(this.tf_level);
      this.mc_mainSelected = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_selected);
      this.mc_mainSelected.Name = "mc_mainSelected";
      this.mc_mainSelected.X = -22f;
      this.mc_mainSelected.Y = -33f;
      this.mc_mainSelected.Visible = false;
      this.mc_holder.AddChild(this.mc_mainSelected);
      // A second copy placed 269 units lower under mc_mainSelected, so both copies toggle
      // together.
      BitmapBase bottomBitmap = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_selected);
      bottomBitmap.Name = "bottomBitmap";
      bottomBitmap.Y = 269f;
      this.mc_mainSelected.AddChild(bottomBitmap);
      this.mc_selected = new Ixtarex.Engine.UI.Flash.Display.Sprite();
      this.mc_selected.Name = "mc_selected";
      this.mc_holder.AddChild(this.mc_selected);
      Ixtarex.Engine.UI.Flash.Display.Sprite spriteRect = UserInterface.Utilities.Draw.DrawRectangle(241f, 255f, 2632245U);
      spriteRect.Name = "selectedOverlay";
      spriteRect.Alpha = 0.85f;
      this.mc_selected.AddChild(spriteRect);
      this.mc_selectedIcon = new BitmapBase(UserInterface.Assets.uiHeroPortrait.icon_portrait_selection);
      this.mc_selectedIcon.Name = "mc_selectedIcon";
      this.mc_selectedIcon.ScaleX = 1.4f;
      this.mc_selectedIcon.ScaleY = 1.4f;
      this.mc_selectedIcon.Center();
      // At this point mc_selected contains only the overlay rectangle, so these coordinates put
      // the icon at the overlay's center.
      this.mc_selectedIcon.X = this.mc_selected.Width * 0.5f;
      this.mc_selectedIcon.Y = this.mc_selected.Height * 0.5f;
      this.mc_selected.AddChild(this.mc_selectedIcon);
      // The corner icons share almost the same spot. RefreshData later moves mc_socialRep and
      // mc_mobaIcon vertically so that visible icons do not overlap.
      this.mc_locked = new BitmapBase(UserInterface.Assets.menuHeroInventory.icon_lock);
      this.mc_locked.Name = "mc_locked";
      this.mc_locked.X = -17f;
      this.mc_locked.Y = -20f;
      this.mc_locked.ScaleX = this.mc_locked.ScaleY = 1.5f;
      this.mc_locked.Visible = false;
      this.mc_holder.AddChild(this.mc_locked);
      this.mc_lendingChampion = new BitmapBase(UserInterface.Assets.menuHeroInventory.icon_sharedChampion);
      this.mc_lendingChampion.Name = "mc_lendingChampion";
      this.mc_lendingChampion.X = -22f;
      this.mc_lendingChampion.Y = -20f;
      this.mc_lendingChampion.ScaleX = this.mc_lendingChampion.ScaleY = 1.5f;
      this.mc_lendingChampion.Visible = false;
      this.mc_holder.AddChild(this.mc_lendingChampion);
      this.mc_socialRep = new BitmapBase(UserInterface.Assets.menuHeroInventory.icon_socialHub_champion);
      this.mc_socialRep.Name = "mc_socialRep";
      this.mc_socialRep.X = -17f;
      this.mc_socialRep.Y = -20f;
      this.mc_socialRep.ScaleX = this.mc_socialRep.ScaleY = 1.5f;
      this.mc_socialRep.Visible = false;
      this.mc_holder.AddChild(this.mc_socialRep);
      this.mc_mobaIcon = new BitmapBase(UserInterface.Assets.menuHeroInventory.icon_moba);
      this.mc_mobaIcon.Name = "mc_mobaIcon";
      this.mc_mobaIcon.X = -17f;
      this.mc_mobaIcon.Y = -20f;
      this.mc_mobaIcon.ScaleX = 1.5f;
      this.mc_mobaIcon.ScaleY = 1.5f;
      this.mc_mobaIcon.Visible = false;
      this.mc_holder.AddChild(this.mc_mobaIcon);
      this.mc_leaderSkillIcon = new BitmapBase(UserInterface.Assets.menuTeamSelection.icon_btn_leader);
      this.mc_leaderSkillIcon.Name = "mc_leaderSkillIcon";
      this.mc_leaderSkillIcon.X = -17f;
      this.mc_leaderSkillIcon.Y = -20f;
      this.mc_leaderSkillIcon.Visible = false;
      this.mc_holder.AddChild(this.mc_leaderSkillIcon);
      this.tf_debug = new TextBase();
      this.tf_debug.Name = "tf_debug";
      this.tf_debug.X = 15f;
      this.tf_debug.Y = 0.0f;
      this.tf_debug.FontName = "Roboto";
      this.tf_debug.FontSize = 30;
      this.tf_debug.TextColor = 15396086U;
      this.tf_debug.Width = 210f;
      this.tf_debug.Height = 240f;
      this.tf_debug.Multiline = true;
      this.tf_debug.AntiSpillType = AntiSpillType.FIT_BOTH;
      this.mc_holder.AddChild(this.tf_debug);
      // Centers the holder on the border, so this tile's origin is the border's center. The empty
      // background is placed here at scale 1 and placed again by HolderScale below.
      this.mc_holder.X = this.mc_border.Width * -0.5f;
      this.mc_holder.Y = this.mc_border.Height * -0.5f;
      this.mc_emptyBackground.X = this.mc_holder.X - 35f * this.mc_emptyBackground.ScaleX;
      this.mc_emptyBackground.Y = this.mc_holder.Y - 39f * this.mc_emptyBackground.ScaleY;
      // These setters run last because each one touches children created above.
      this.Star = 1;
      this.EmptyStar = 0;
      this.ShowDebugName = false;
      this.IsMainSelected = false;
      this.IsSelected = false;
      this.HolderScale = 0.765f;
      // Taken after HolderScale so that both rectangles reflect the 0.765 scale.
      this.HitRect = this.mc_border.GetBounds(this);
      this.BoundsRect = this.mc_border.GetBounds(this);
    }

    /// <summary>
    /// The default portrait is applied only for an explicit empty string. A portrait that was never
    /// assigned stays null and is not replaced.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      this.RefreshEmptyDisplay();
      if (this.Portrait == "")
        this.Portrait = UserInterface.Assets._loaded.portrait_default;
      this.TouchHold += new TouchEventHandler(this.TouchHoldHandler);
      this.TouchTap += new TouchEventHandler(this.TouchTapHandler);
    }

    /// <summary>
    /// Removing a newly created delegate works because C# delegates compare equal by target and
    /// method.
    /// </summary>
    protected override void Destroy()
    {
      base.Destroy();
      this.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
      this.TouchHold -= new TouchEventHandler(this.TouchHoldHandler);
      this.TouchTap -= new TouchEventHandler(this.TouchTapHandler);
    }

    /// <summary>
    /// Bounds come from the stored border rectangle, not from the current children.
    /// </summary>
    public override Rectangle UpdateLocalBounds()
    {
      return this.BoundsRect;
    }

    /// <summary>
    /// Looks up the root manager by name on the stage and returns silently if it is absent, if
    /// holding is disabled, or if there is no record. Records that are not of the champion type
    /// open BossPreview; all others open ChampionPreview.
    /// </summary>
    protected virtual void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
    {
      RootManager root = (RootManager) this.Stage.GetChildByName(Global.RootName);
      if (root == null || this._isHoldDisabled || this.ChampionVO == null)
        return;
      if (!this.ChampionVO.GetIsTypeChampion())
        root.MenuStack.Push(typeof (UserInterface.Menus.Inventory.BossPreview), new UserInterface.Menus.Inventory.BossPreviewParams(this.ChampionVO));
      else
        root.MenuStack.Push(typeof (UserInterface.Menus.Inventory.ChampionPreview), new UserInterface.Menus.Inventory.ChampionPreviewParams(this.ChampionVO));
    }

    /// <summary>
    /// A tap reuses the hold path only when UseTapEvent is set.
    /// </summary>
    protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
    {
      if (!this._useTapEvent)
        return;
      this.TouchHoldHandler(sender, touchEvent);
    }

    /// <summary>
    /// When empty, only the empty background shows. When filled, the holder returns and the debug
    /// text follows ShowDebugName.
    /// </summary>
    protected virtual void RefreshEmptyDisplay()
    {
      if (this._isEmpty)
      {
        this.mc_emptyBackground.Visible = true;
        this.mc_holder.Visible = false;
        this.tf_debug.Visible = false;
      }
      else
      {
        this.mc_emptyBackground.Visible = false;
        this.mc_holder.Visible = true;
        this.tf_debug.Visible = this.ShowDebugName;
      }
    }

    protected virtual void RefreshLevelDisplay()
    {
      this.tf_level.Text = this._level.ToString();
    }

    /// <summary>
    /// Declared async void, so callers cannot await it and it may still be running after the setter
    /// returns.
    /// </summary>
    public async void LoadPortrait()
    {
      if (this.UseBitmapBase)
      {
        // The synchronous path. If the file is absent, it shows a placeholder chosen by element;
        // for Element.Fire the path is "_loaded/heroPortraits/placeholder/default_fire.png".
        if (!this.mc_portraitBitmap.Exists(string.Format("_loaded/{0}", this._portrait)))
        {
          this.ShowDebugName = true;
          this.mc_portraitBitmap.Img = string.Format("_loaded/{0}placeholder/default_{1}.png", "heroPortraits/", this.Element.ToString().ToLower());
        }
        else
        {
          this.ShowDebugName = false;
          this.mc_portraitBitmap.NativeScale = this.NativeBitmapScale;
          this.mc_portraitBitmap.LoadBitmap(string.Format("_loaded/{0}", this._portrait));
          this.mc_portraitBitmap.Width = 210f;
          this.mc_portraitBitmap.Height = 210f;
          this.mc_portraitBitmap.Visible = true;
        }
      }
      else
      {
        // Snapshots the requested portrait before awaiting. If Portrait changed during the load,
        // this result is discarded and loading restarts for the current value.
        string portrait = this._portrait;
        Ixtarex.Engine.UI.Controls.ImageLoadingResult imageLoadingResult = await this.mc_portrait.Load(portrait);
        if (portrait != this._portrait)
        {
          this.LoadPortrait();
          return;
        }
        if (imageLoadingResult.Success)
        {
          this.ShowDebugName = false;
        }
        else
        {
          this.ShowDebugName = true;
          // Falls back to the element placeholder, this time without the "_loaded/" prefix, and
          // checks again afterwards for a portrait change.
          await this.mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", this.Element.ToString().ToLower()));
          if (portrait != this._portrait)
            this.LoadPortrait();
        }
      }
    }

    /// <summary>
    /// Shifts the holder horizontally from its centered position; an offset of 10 moves it 10 units
    /// right of minus half the border width. Y and the empty background are left unchanged, and
    /// both rectangles are recomputed.
    /// </summary>
    public virtual void OffsetContent(float offset = 0.0f)
    {
      this.mc_holder.X = this.mc_border.Width * -0.5f + offset;
      this.HitRect = this.mc_border.GetBounds(this);
      this.BoundsRect = this.mc_border.GetBounds(this);
    }

    /// <summary>
    /// Element is assigned before Portrait because both LoadPortrait branches read Element to
    /// choose a placeholder.
    /// </summary>
    protected virtual void RefreshData()
    {
      if (this._championVO == null)
      {
        this.IsEmpty = true;
      }
      else
      {
        this.tf_debug.Text = this._championVO.HeroID;
        this.IsEmpty = false;
        this.UniqueID = this._championVO.UniqueID;
        this.Element = this._championVO.Element;
        this.Portrait = this._championVO.Portrait;
        this.Star = this._championVO.DisplayStar;
        // Both fields are written directly, and the level text is refreshed once afterwards.
        this._level = this._championVO.DisplayLevel;
        this._maxLevel = this._championVO.MaxLevel;
        this.RefreshLevelDisplay();
        this.MobaIconVisible = this._championVO.IsMOBACompatible;
        this.SocialRepVisible = this._championVO.IsRep;
        // Also hides the lock for rep records, using the IsLocked and IsLending values set
        // earlier.
        this.mc_locked.Visible = this.IsLocked && !this.IsLending && !this._championVO.IsRep;
        this.mc_leaderSkillIcon.Visible = this._championVO.HasLeaderSkill && this.ShowLeaderSkillIcon;
        // Restacks the icons. mc_socialRep drops to 40 when the lending icon shows. mc_mobaIcon
        // goes to 30 when locked; to 100 when lending with social shown, or 30 without it;
        // otherwise to 40 with social shown, or -20 without.
        this.mc_socialRep.Y = !this.mc_lendingChampion.Visible ? -20 : 40;
        if (this.mc_locked.Visible)
          this.mc_mobaIcon.Y = 30f;
        else if (this.mc_lendingChampion.Visible)
          this.mc_mobaIcon.Y = !this.mc_socialRep.Visible ? 30f : 100f;
        else
          this.mc_mobaIcon.Y = !this.mc_socialRep.Visible ? -20f : 40f;
        // Awakened takes precedence over weak.
        if (this._championVO.Awakened)
        {
          this.mc_awakenedBorder.Visible = true;
          this.mc_starComponent.Type = StarType.Awakened;
        }
        else if (this._championVO.IsWeak)
        {
          this.mc_awakenedBorder.Visible = false;
          this.mc_starComponent.Type = StarType.Weak;
        }
        else
        {
          this.mc_awakenedBorder.Visible = false;
          this.mc_starComponent.Type = StarType.Regular;
        }
      }
    }

    /// <summary>
    /// Shows the power-up icon when exactly one of main-selected and inverted is true. If both are
    /// true, or both are false, the selection icon is shown.
    /// </summary>
    private void RefreshSelectedIconDisplay()
    {
      if (this._isMainSelected && !this.IsSelectedIconInverted || !this._isMainSelected && this.IsSelectedIconInverted)
        this.mc_selectedIcon.Img = UserInterface.Assets.uiHeroPortrait.icon_portrait_powerup;
      else
        this.mc_selectedIcon.Img = UserInterface.Assets.uiHeroPortrait.icon_portrait_selection;
    }
      /// <summary>
      /// Passes both arguments unchanged to brv and returns its result.
      /// </summary>
      protected static int bqi(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brv(fastTokenKey, level);
  }
}
