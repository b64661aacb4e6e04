/*
 * Builds game UI text labels on top of Textfield: localized text, optional upper-casing, inline
 * icon images, Thai line spacing, and glow or drop-shadow filters with debug tuning. Assigning
 * StringID resolves a localization entry through RefreshText, which then feeds the Text setter.
 * The Text setter upper-cases the text, swaps icon tokens for HTML img tags and writes the result
 * to HtmlText. The filter properties, the default shadow and the debug bounds sprite each keep
 * their own state, and the setters rebuild the filter list or the sprite from that state.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components {
public class TextBase : Textfield {
    public const string FONT_TITLE = "BebasNeue";
    public const string FONT_SUBTITLE = "BebasNeue";
    public const string FONT_TEXT = "Roboto";
    public const string FONT_TEXT_BOLD = "Roboto-Bold";
    public const string FONT_LATIN_TEXT = "LatinRegular";
    public const string FONT_LATIN_TITLE = "LatinTitle";

    public const int SIZE_TITLE_HUGE = 100;
    public const int SIZE_TITLE = 80;
    public const int SIZE_SUBTITLE = 50;
    public const int SIZE_TEXT_BIG = 35;
    public const int SIZE_TEXT = 30;
    public const int SIZE_MIN = 26;

    private bool _useDefaultShadow;

    public override Filter[] Filters {
        get {
            return base.Filters;
        }
        set {
            // When the "LOW_END" shader define is found, any assigned filter list is replaced by
            // an empty array.
            base.Filters = (ColladaFactory.FindShaderDefine("LOW_END")) ? base.Filters = new Filter[0] { } : value;
        }
    }

    public bool IsUpperCase { get; set; }

    /// <summary>
    /// The getter reports false when Filters is null, even if the flag is set. Setting the same
    /// value again returns early and leaves Filters as it is.
    /// </summary>
    public bool UseDefaultShadow {
        get {
            return _useDefaultShadow && Filters != null;
        }
        set {
            if (_useDefaultShadow == value)
                return;

            _useDefaultShadow = value;

            if (_useDefaultShadow) {
                Filters = new Filter[] {
                        new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.Black, 2, 2, 10, false)
                    };
            } else {
                Filters = new Filter[] { };
            }
        }
    }

    private string _stringID;

    public new int Leading {
        get {
            return base.Leading;
        }
        set {
            // For the current language matching Thai, 12 is added to every assigned value, so
            // setting 0 stores 12.
            base.Leading = (LocalizationManager.CurrentLanguage?.LanguageCode == LanguageInfo.Thai?.LanguageCode) ? (12 + value) : value;
        }
    }

    public string StringID {
        get {
            return _stringID;
        }
        set {
            _stringID = value;
            // Assigning the ID resolves the text immediately, so Text is overwritten even if the
            // ID did not change.
            RefreshText();
        }
    }

    /// <summary>
    /// Fonts in this list are never upper-cased by IsUpperCase, so the title fonts keep the casing
    /// given in the string.
    /// </summary>
    public List<string> UpperCaseFonts { get; set; } = new List<string> { FONT_TITLE, FONT_SUBTITLE };

    public bool SupportsEmbeddedImage { get; set; } = true;

    private int _embedImageSize;
    public int EmbedImageSize {
        get {
            return _embedImageSize;
        }
        set {
            _embedImageSize = value;
        }
    }

    private int _embedImageMargin;
    public int EmbedImageMargin {
        get {
            return _embedImageMargin;
        }
        set {
            _embedImageMargin = value;
        }
    }

    /// <summary>
    /// Matches "{icon" followed by any single character, then a word, such as "{icon.coin}", and
    /// captures "coin" as group 1.
    /// </summary>
    Regex _iconPattern = new Regex(@"{icon.(\w+)}", RegexOptions.IgnoreCase);

    public override string Text {
        get {
            return HtmlText;
        }
        set {
            if (value == null)
                value = "null";

            // Matches are searched in the original value, so group 1 keeps its original case for
            // the asset path.
            bool upperCase = IsUpperCase && !UpperCaseFonts.Contains(FontName);
            string newText = upperCase ? value.ToUpper() : value;

            if (SupportsEmbeddedImage) {
                var matches = _iconPattern.Match(value);
                
                // With no EmbedImageSize set: FontSize 30 gives a 35px image and 7px margin,
                // FontSize 50 or more gives 50px and 2px. Below 30 the image uses FontSize and the
                // margin is 3.
                var imageSize = _embedImageSize == 0 ? FontSize : _embedImageSize;
                var margin = 0f;

                if (FontSize >= SIZE_SUBTITLE) {
                    imageSize = _embedImageSize == 0 ? SIZE_SUBTITLE : _embedImageSize;
                    margin = _embedImageMargin == 0 ? 2 : _embedImageMargin;
                } else if (FontSize >= SIZE_TEXT) {
                    imageSize = _embedImageSize == 0 ? SIZE_TEXT_BIG : _embedImageSize;
                    margin = _embedImageMargin == 0 ? 7 : _embedImageMargin;
                } else {
                    // This branch ignores EmbedImageMargin.
                    margin = 3;
                }

                while (matches.Success && matches.Groups.Count > 1) {
                    // "{icon.coin}" becomes ASSETS_RELATIVEPATH + "textIcon/coin.png".
                    var path = string.Format("{0}{1}{2}.png", GameEngineConstants.ASSETS_RELATIVEPATH, "textIcon/", matches.Groups[1].Value);
                    var image = string.Format("<img src='{0}' width='{1}' height='{2}' style='padding-bottom:-{3}px' />", path, imageSize, imageSize, margin);
                    // When upper-casing, the token in newText was upper-cased too, so the search
                    // string is upper-cased to still find it.
                    newText = newText.Replace(upperCase ? matches.Value.ToUpper() : matches.Value, image);
                    matches = matches.NextMatch();
                }
            }

            if (upperCase) {
                // The text was upper-cased before the img markup was inserted, so the icon path keeps its case.
                HtmlText = newText ?? "";
            } else {
                HtmlText = newText ?? "";
            }

            // Runs only when Leading is still 0. The Leading setter adds 12, so one line ends at
            // -8 and several lines at 12, and later calls skip this block.
            if (LocalizationManager.CurrentLanguage?.LanguageCode == LanguageInfo.Thai?.LanguageCode && Leading == 0) {
                Leading = NumLines > 1 ? 0 : -20;
            }
        }
    }

    public string PlainText {
        get {
            return Text;
        }
        set {
            if (value == null)
                value = "null";
            // Upper-cases before Text, which upper-cases again only when FontName is not in
            // UpperCaseFonts.
            Text = IsUpperCase ? value.ToUpper() : value;
        }
    }
    private float _filterStrength = 5;
    private Vector2 _filterBlur = Vector2.Zero;
    private float _filterDistance = 5;
    private float _filterAngle = 90;

    /// <summary>
    /// Defaults are a 300-wide single-line label in the title font at SIZE_TEXT, centered both
    /// ways.
    /// </summary>
    public TextBase() {
        TextFormat format = default(TextFormat);
        format.FontName = FONT_TITLE;
        format.FontSize = SIZE_TEXT;
        format.Color = 0xEAECF6;
        format.Align = TextFormatAlign.Center;
        format.Valign = TextFormatVAlign.Center;

        Width = 300;
        Multiline = false;
        AntiSpillType = AntiSpillType.AUTOHINT;
        TextFormat = format;
        // Written to the field, bypassing DebugShowBounds, so RefreshDebugBounds does not run here
        // and no sprite is made.
        _debugShowBounds = DebugShowAllBounds;
    }

    /// <summary>
    /// Does nothing while StringID is null. With ShowStringID on, the raw ID is shown instead of a
    /// lookup.
    /// </summary>
    public void RefreshText() {
        if (_stringID != null) {
            LocId lid = (LocId)_stringID;
            if (DebugTweakers.ShowStringID) {
                Text = _stringID;
            } else {
                // An ID that is not valid is shown as-is rather than looked up.
                if (lid.Valid) {
                    Text = LocalizationManager.FromStringID((string)lid);
                } else {
                    Text = _stringID;
                }
            }
        }
    }

    bool _isFilterGlow = false;
    public bool DebugIsFilterGlow {
        get {
            return _isFilterGlow;
        }
        set {
            _isFilterGlow = value;
            RefreshFilter();
        }
    }

    uint _filterColor = 0;
    /// <summary>
    /// Read and written as hex. The setter does not call RefreshFilter, so a new color appears only
    /// after another debug setter rebuilds the filter.
    /// </summary>
    public string DebugFilterColor {
        get {
            return _filterColor.ToString("x8");
        }
        set {
            // Parses base 16, so "ff000000" gives 0xFF000000 and a string that is not hex throws.
            _filterColor = Convert.ToUInt32(value, 16);
        }
    }

    public float DebugFilterStrength {
        get {
            return _filterStrength;
        }
        set {
            _filterStrength = value;
            RefreshFilter();
        }
    }
    public Vector2 DebugFilterBlur {
        get {
            return _filterBlur;
        }
        set {
            _filterBlur = value;
            RefreshFilter();
        }
    }
    public float DebugFilterDistance {
        get {
            return _filterDistance;
        }
        set {
            _filterDistance = value;
            RefreshFilter();
        }
    }
    public float DebugFilterAngle {
        get {
            return _filterAngle;
        }
        set {
            _filterAngle = value;
            RefreshFilter();
        }
    }

    /// <summary>
    /// Rebuilds a single glow or drop-shadow filter from the debug fields and replaces any earlier
    /// filter list.
    /// </summary>
    private void RefreshFilter() {
        // Leaves the default shadow in place while it is active.
        if (UseDefaultShadow)
            return;

        if (_isFilterGlow) {
            Filters = new Filter[] {
                        new GlowFilter(Color32.FromARGB(_filterColor), _filterBlur.X, _filterBlur.Y, _filterStrength, false)
                    };
        } else {
            Filters = new Filter[] {
                        new DropShadowFilter(Color32.FromARGB(_filterColor), _filterDistance, _filterAngle, _filterStrength, false)
                    };
        }
    }

    /// <summary>
    /// Static, so it seeds DebugShowBounds for every label built after it is set.
    /// </summary>
    public static bool DebugShowAllBounds {
        get; set;
    }

    Sprite mc_debugBounds;
    bool _debugShowBounds;
    public bool DebugShowBounds {
        get {
            return _debugShowBounds;
        }
        set {
            if (_debugShowBounds == value)
                return;

            _debugShowBounds = value;

            RefreshDebugBounds();
        }
    }

    /// <summary>
    /// Draws a red rectangle of the label's size, or detaches and drops the sprite when bounds are
    /// turned off. The sprite is reused while bounds stay on.
    /// </summary>
    void RefreshDebugBounds() {
        if (_debugShowBounds) {
            if (mc_debugBounds == null) {
                mc_debugBounds = new Sprite();
                mc_debugBounds.Name = Name + "_bounds";
            }

            mc_debugBounds.Graphics.Clear();
            mc_debugBounds.Graphics.LineStyle(0xFF0000, 1);
            mc_debugBounds.Graphics.MoveTo(0, 0);
            mc_debugBounds.Graphics.LineTo(Width, 0);
            mc_debugBounds.Graphics.LineTo(Width, Height);
            mc_debugBounds.Graphics.LineTo(0, Height);
            mc_debugBounds.Graphics.LineTo(0, 0);

            mc_debugBounds.X = X;
            mc_debugBounds.Y = Y;

            // Inserting the bounds sprite at this label's own index puts it behind the label.
            // Nothing is added while there is no Parent. Width, Height and position are captured now
            // and are not updated if the label moves or resizes later.
            Parent?.AddChildAt(mc_debugBounds, Parent.GetChildIndex(this));
        } else {
            if (mc_debugBounds != null) {
                // The bounds sprite may not be attached to a parent.
                mc_debugBounds.Parent?.RemoveChild(mc_debugBounds);
                // Clearing the reference makes the next enable build a fresh sprite.
                mc_debugBounds = null;
            }
        }
    }
}
}
