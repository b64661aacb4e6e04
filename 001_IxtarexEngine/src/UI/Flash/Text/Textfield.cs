/*
 * A display-list text field that keeps its settings in one EditTextDefinitionData record and
 * leaves layout, glyph loading, rendering, focus and hyperlink lookup to a NativeTextfield. Most
 * setters write the record only when the value differs and then call FormatText(false); Text,
 * HtmlText and SetTextFormat call FormatText(true) instead. Touch events drive focus: a touch end
 * on an input field focuses it and subscribes to native content changes, focus out undoes this,
 * and a tap on a non-input field asks the native field for a hyperlink. The IFastAccess members
 * map integer tokens to members, passing tokens of other levels on to the base class.
 * TextLineMetrics is a read-only struct of per-line measurements.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using System.ComponentModel;
using Vector2 = Ixtarex.Engine.UI.Flash.Geom.Vector2;
using Vector3 = Ixtarex.Engine.UI.Flash.Geom.Vector3;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Text
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class Textfield : InteractiveObject, IFastAccess
    {
        public delegate void TextChangedDelegate(object sender, EventArgs args);
        public delegate void HyperlinkDelegate(object sender, HyperlinkEventArgs args);

        /// <summary>
        /// Raised from NativeTextfieldContentChanged, and only while the field has focus, after the
        /// metrics have been refreshed.
        /// </summary>
        public event TextChangedDelegate TextChanged;
        /// <summary>
        /// Raised by TouchTapHandler for non-input fields when the native field reports a URL at
        /// the tapped point.
        /// </summary>
        public event HyperlinkDelegate Hyperlink;


        #region Format options

        [Category("TextFormat")]
        public Color32 TextColor32
        {
            get { return mutableData.color; }
            set
            {
                // Equals is used for the change check, so assigning the same colour again does not
                // trigger another layout pass.
                if (!mutableData.color.Equals(value))
                {
                    mutableData.color = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public uint TextColor
        {
            // The top byte is forced to 0xFF on read, so the result is always opaque whatever
            // alpha is stored; a colour whose ToARGB is 0x00336699 reads back as 0xFF336699.
            get { return 0xFF000000 | mutableData.color.ToARGB(); }
            set
            {
                // The setter forces alpha the same way, so 0x336699 and 0x80336699 both store
                // 0xFF336699, and the change check compares against that opaque value.
                Color32 v = Color32.FromARGB(0xFF000000 | value);
                if (!mutableData.color.Equals(v))
                {
                    mutableData.color = v;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public string FontName
        {
            get { return mutableData.font; }
            set
            {
                // This is a string value comparison, so null and "" count as different and
                // switching between them reformats.
                if (mutableData.font != value)
                {
                    mutableData.font = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public int FontSize
        {
            get { return mutableData.fontSize; }
            set
            {
                if (mutableData.fontSize != value)
                {
                    mutableData.fontSize = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public TextFormatAlign Align
        {
            get { return mutableData.align; }
            set
            {
                if (mutableData.align != value)
                {
                    mutableData.align = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public TextFormatVAlign VAlign
        {
            get { return mutableData.valign; }
            set
            {
                if (mutableData.valign != value)
                {
                    mutableData.valign = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public int Leading
        {
            get { return (int)mutableData.leading; }
            set
            {
                // The stored leading is truncated by the int cast before comparing, so a stored
                // 3.7 reads as 3, and assigning 3 is treated as no change.
                if ((int)mutableData.leading != value)
                {
                    mutableData.leading = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextFormat")]
        public int LetterSpacing
        {
            get { return (int)mutableData.letterSpacing; }
            set
            {
                // The same truncation applies as for Leading: the comparison and the getter both
                // see the int-cast value.
                if ((int)mutableData.letterSpacing != value)
                {
                    mutableData.letterSpacing = value;
                    FormatText(false);
                }
            }
        }

        #endregion

        #region TextOptions

        [Category("TextOptions")]
        public bool DisplayAsPassword
        {
            get { return mutableData.password; }
            set
            {
                if (mutableData.password != value)
                {
                    mutableData.password = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public bool Multiline
        {
            get { return mutableData.multiline; }
            set
            {
                if (mutableData.multiline != value)
                {
                    mutableData.multiline = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public bool WordWrap
        {
            get { return mutableData.wordWrap; }
            set
            {
                if (mutableData.wordWrap != value)
                {
                    mutableData.wordWrap = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public AntiSpillType AntiSpillType { get; set; }

        [Category("TextOptions")]
        public string Restrict
        {
            get { return mutableData.restrictPattern; }
            set
            {
                if (mutableData.restrictPattern != value)
                {
                    mutableData.restrictPattern = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public int MaxChars
        {
            get { return mutableData.maxLength; }
            set
            {
                if (mutableData.maxLength != value)
                {
                    mutableData.maxLength = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public GridFitType GridFitType
        {
            get { return mutableData.gridFitType; }
            set
            {
                if (mutableData.gridFitType != value)
                {
                    mutableData.gridFitType = value;
                    FormatText(false);
                }
            }
        }

        [Category("TextOptions")]
        public TextfieldType TextfieldType
        {
            // The type is derived from the readOnly flag alone: read-only reads as Dynamic,
            // anything else as Input.
            get { return mutableData.readOnly ? TextfieldType.Dynamic : TextfieldType.Input; }
            set
            {
                // Any value other than Dynamic clears readOnly, so after this setter the getter
                // can only return Dynamic or Input.
                bool isReadOnly = value == TextfieldType.Dynamic;
                if (mutableData.readOnly != isReadOnly)
                {
                    mutableData.readOnly = isReadOnly;
                    FormatText(false);
                }
            }
        }

        #endregion

        /// <summary>
        /// The setter always calls UpdateStyleSheet, even when the same sheet is assigned; a null
        /// sheet is stored, but nothing is sent to the native field.
        /// </summary>
        public StyleSheet StyleSheet
        {
            get { return styleSheet; }
            set
            {
                styleSheet = value;
                UpdateStyleSheet();
            }
        }

        public TextFormat TextFormat
        {
            // Returns a freshly built snapshot; changing it has no effect on the field until it is
            // assigned back through the setter.
            get { return GetTextFormat(); }
            set { SetTextFormat(value); }
        }

        public string HtmlText
        {
            // Returns the stored source string, which after a Text assignment holds plain text and
            // not markup.
            get { return mutableData.text; }
            set
            {
                if (mutableData.text != value)
                {
                    mutableData.text = value;
                    // Marks the source as markup for the formatting pass; the Text setter clears
                    // this flag again.
                    mutableData.isHtml = true;
                    FormatText(true);
                }
            }
        }

        public virtual String Text
        {
            // Reads the text produced by formatting, while the setter compares and stores the
            // source in mutableData, so Text and HtmlText can return different strings.
            get { return metrics.text; }
            set
            {
                if (mutableData.text != value)
                {
                    mutableData.text = value;
                    mutableData.isHtml = false;
                    FormatText(true);
                }
            }
        }

        #region Text Metrics
        [Category("TextMetrics")]
        public int Length
        {
            // Counts characters of the formatted text from metrics, not of the assigned source.
            get { return this.Text.Length; }
        }

        [Category("TextMetrics")]
        public int NumLines
        {
            get { return metrics.lineCount; }
        }

        [Category("TextMetrics")]
        public int TextWidth
        {
            get { return metrics.width; }
        }

        [Category("TextMetrics")]
        public int TextHeight
        {
            get { return metrics.height; }
        }
        #endregion

        public override float Width
        {
            get
            {
                // Width is read straight from the settings record, unlike Height, which uses the
                // separate height field.
                return mutableData.width; ;
            }
            set
            {
                if (mutableData.width != value)
                {
                    mutableData.width = value;
                    FormatText(false);
                }
            }
        }

        public override float Height
        {
            get
            {
                return height;
            }
            set
            {
                // Either copy differing counts as a change, so the field and the record are kept
                // equal; an explicit height also turns off autoHeight.
                if (height != value || mutableData.height != value)
                {
                    height = mutableData.height = value;
                    autoHeight = false;
                    FormatText(false);
                }
            }
        }

        /// <summary>
        /// Layout results read by Text, NumLines, TextWidth, TextHeight, LineMetrics and
        /// CharBoundaries.
        /// </summary>
        TextfieldMetrics metrics;

        /// <summary>
        /// Taken from TextDefinition.Data when a definition is given, otherwise built with defaults
        /// in InitData; every format and option property reads and writes it.
        /// </summary>
        EditTextDefinitionData mutableData;

        /// <summary>
        /// Created and registered with the engine in InitData and set to null in Dispose; the focus
        /// handlers and the KeyboardType getter check it for null.
        /// </summary>
        protected NativeTextfield nativeTextfield;

        /// <summary>
        /// Set by the focus handlers for input fields; NativeTextfieldContentChanged does nothing
        /// while it is false.
        /// </summary>
        bool hasFocus = false;

        /// <summary>
        /// Height kept apart from mutableData.height; the Height getter, Bounds and
        /// UpdateLocalBounds read this copy.
        /// </summary>
        float height;
        /// <summary>
        /// True for fields built without a definition; cleared by the Height setter and when a
        /// definition is given.
        /// </summary>
        bool autoHeight;

        StyleSheet styleSheet;

        public override Filter[] Filters
        {
            get
            {
                // The getter returns a copy of the array, so replacing its entries does not change
                // the stored filters; the Filter objects themselves are shared.
                return (Filter[])filters.Clone();
            }

            set
            {
                // The incoming array is copied and all native filters are cleared first, so the
                // native side always ends up with exactly this list.
                filters = (Filter[])value.Clone();
                nativeTextfield.RemoveFilters();
                foreach (Filter f in filters)
                {
                    byte[] filterData = f.ToByteArray();
                    // Only a BlurFilter supplies extra parameters; for other filters blurParams
                    // stays null.
                    BlurFilter bf = f as BlurFilter;
                    var blurParams = bf != null ? bf.BlurParamsToByteArray() : null;
                    unsafe
                    {
                        // fixed pins both arrays so their addresses stay valid for the native
                        // call; a null array yields a zero pointer, which is what AddFilter
                        // receives for non-blur filters.
                        fixed (byte* filter = filterData)
                        fixed (byte* blur = blurParams)
                        {
                            IntPtr filterIntPtr = (IntPtr)filter;
                            IntPtr blurIntPtr = (IntPtr)blur;
                            nativeTextfield.AddFilter(filterIntPtr, blurIntPtr, (int)f.ID);
                        }
                    }
                }
                // Reformats once after all filters have been added, not once per filter.
                FormatText(false);
            }
        }

        #region Text Metrics
        [Category("TextMetrics")]
        public TextLineMetrics[] LineMetrics
        {
            get { return GetLineMetrics(); }
        }

        [Category("TextMetrics")]
        public Rectangle[] CharBoundaries
        {
            get { return GetCharBoundaries(); }
        }
        #endregion

        /// <summary>
        /// Passes a null definition, so InitData falls back to its built-in defaults.
        /// </summary>
        public Textfield()
            : this(null)
        {
        }

        public Textfield(EditTextDefinition textDef)
        {
            // TextDefinition must be set before InitData, which reads it to choose between the
            // definition's data and the defaults.
            TextDefinition = textDef;
            InitData();
            // Subscribes the focus, tap and stage handlers; AddedToStage reformats the field once
            // it joins the stage.
            AddedToStage += AddedToStageHandler;
            TouchEnd += ActivateHandler;
            FocusOut += DeactivateHandler;
            TouchTap += TouchTapHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            FormatText(false);
        }

        private TextFormat GetTextFormat()
        {
            // Reads through the public properties, so Leading and LetterSpacing come back already
            // truncated to int.
            return new TextFormat()
            {
                FontName = FontName,
                FontSize = FontSize,
                Align = Align,
                Valign = VAlign,
                Color32 = TextColor32,
                Leading = Leading,
                LetterSpacing = LetterSpacing
            };
        }

        /// <summary>
        /// Writes all seven fields directly, with no per-field change check, and reformats once
        /// with FormatText(true), even when nothing differs.
        /// </summary>
        private void SetTextFormat(TextFormat tf)
        {
            mutableData.font = tf.FontName;
            mutableData.fontSize = tf.FontSize;
            mutableData.align = tf.Align;
            mutableData.valign = tf.Valign;
            mutableData.color = tf.Color32;
            mutableData.leading = tf.Leading;
            mutableData.letterSpacing = tf.LetterSpacing;
            FormatText(true);
        }

        EditTextDefinition TextDefinition { get; set; }

        public NativeTextfield.SoftKeyboardType KeyboardType
        {
            // Falls back to Default when the native field is gone, for example after Dispose; the
            // setter forwards straight to the native field.
            get { return (nativeTextfield != null) ? nativeTextfield.KeyboardType : NativeTextfield.SoftKeyboardType.Default; }
            set { nativeTextfield.KeyboardType = value; }
        }

        public Rectangle Bounds
        {
            // x, y and width come from the settings record, and height from the separate height
            // field.
            get { return new Rectangle(mutableData.x, mutableData.y, mutableData.width, height); }
        }

        private void InitData()
        {
            nativeTextfield = new NativeTextfield();
            // Registers the native object with the engine, paired with this field.
            FlashEngine.Instance.RegisterNativeObject(nativeTextfield, this);

            if (TextDefinition != null)
            {
                // With a definition, its data and height are used as given and automatic height
                // stays off.
                mutableData = TextDefinition.Data;
                height = mutableData.height;
                autoHeight = false;
            }
            else
            {
                // Without a definition the defaults are a read-only (Dynamic) field, font size 16,
                // black, empty text, 100 wide and 1 high, with automatic height on.
                mutableData = new EditTextDefinitionData();
                mutableData.readOnly = true;
                mutableData.fontSize = 16;
                mutableData.color = Color32.Black;
                mutableData.text = "";
                mutableData.width = 100;
                mutableData.height = 1;
                height = mutableData.height;
                autoHeight = true;
            }
        }

        private void UpdateStyleSheet()
        {
            // The sheet is converted to a CSS string for the native field; a null sheet sends
            // nothing.
            if (styleSheet != null)
                nativeTextfield.SetStyleSheet(styleSheet.ToCSS());
        }

        private TextLineMetrics[] GetLineMetrics()
        {
            // One entry per laid-out line, filled by the per-index overload; a field with zero
            // lines gives an empty array.
            TextLineMetrics[] result = new TextLineMetrics[metrics.lineCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetLineMetrics(i);
            }
            return result;
        }

        private Rectangle[] GetCharBoundaries()
        {
            // One rectangle per character of the formatted text, filled by the per-index overload;
            // empty text gives an empty array.
            Rectangle[] result = new Rectangle[metrics.text.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetCharBoundaries(i);
            }
            return result;
        }

        #region Implementation of DisplayObject

        internal override bool PreRender()
        {
            // Invisible fields report true without loading glyphs; otherwise the native preload
            // result is returned.
            if (!Visible) return true;
            return nativeTextfield.PreloadGlyphs();
        }

        internal override void DoDisplay(DisplayParams displayParams)
        {
            // When a callback list is present, drawing is deferred by queuing a DisplayCallback
            // that holds these params; otherwise the native field renders now with the current
            // matrix and colour transform.
            if (displayParams.displayCallbackList != null)
            {
                displayParams.displayCallbackList.Add(new DisplayCallback(this, displayParams));
            }
            else
            {
                RenderNativeData nativeData = default(RenderNativeData);
                nativeData.matrix = displayParams.matrix;
                nativeData.colorTransform = displayParams.colorTransform;
                nativeTextfield.Render(nativeData);
            }
        }

        public override DisplayObject GetTopMost(Vector2 localPos)
        {
            // Hit testing returns this field or null and never looks at children.
            Rectangle bounds = Bounds;
            // Expand is called with the field origin offset by the measured text width and height,
            // and the containment test then uses the expanded rectangle.
            bounds.Expand(Bounds.X + TextWidth, Bounds.Y + TextHeight);
            if (bounds.ContainsPoint(localPos))
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        public override Rectangle UpdateLocalBounds()
        {
            // The same rectangle as Bounds, built from the record's position and width and the
            // separate height.
            return new Rectangle(mutableData.x, mutableData.y, mutableData.width, height);
        }

        /// <summary>
        /// Only input fields take focus on touch end; the content handler is attached here and
        /// removed in DeactivateHandler, and it is attached at most once however many touch ends
        /// arrive.
        /// </summary>
        private void ActivateHandler(object sender, Events.Event e)
        {
            if (this.TextfieldType == TextfieldType.Input)
            {
                hasFocus = true;
                if (nativeTextfield != null)
                {
                    nativeTextfield.SetFocus(true);
                    nativeTextfield.ContentChanged -= NativeTextfieldContentChanged;
                    nativeTextfield.ContentChanged += NativeTextfieldContentChanged;
                }
            }
        }

        private void DeactivateHandler(object sender, Events.Event e)
        {
            // Only input fields change focus state here, mirroring ActivateHandler, so
            // unsubscribing matches the subscription made there.
            if (this.TextfieldType == TextfieldType.Input)
            {
                hasFocus = false;
                if (nativeTextfield != null)
                {
                    nativeTextfield.SetFocus(false);
                    nativeTextfield.ContentChanged -= NativeTextfieldContentChanged;
                }
            }
        }

        private void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // Input fields are skipped; the tap position is passed in local coordinates to find a
            // hyperlink under it.
            if (this.TextfieldType != TextfieldType.Input)
            {
                string url = nativeTextfield.GetHyperlink(touchEvent.LocalPos.X, touchEvent.LocalPos.Y);
                if (url != null)
                {
                    // The event is copied to a local before the null check, so an unsubscribe
                    // between the check and the call cannot leave it null.
                    var hyperLink = Hyperlink;
                    if (hyperLink != null)
                    {
                        hyperLink(this, new HyperlinkEventArgs(url));
                    }
                }
            }
        }

        public override void Dispose()
        {
            // The base is disposed first; the native field is then released through the engine and
            // set to null, so a second Dispose skips this step.
            base.Dispose();
            if (nativeTextfield != null)
            {
                FlashEngine.Instance.DisposeNativeObject(nativeTextfield);
                nativeTextfield = null;
            }
        }

        internal override bool HandlesOwnFilters()
        {
            // Returning true means filters are applied by the native text field through the
            // Filters setter.
            return true;
        }

        public override void InnerPropertyChanged(object innerObject)
        {
            if (innerObject is Filter)
            {
                // Assigning the property to itself copies the array and resends every filter, so a
                // changed filter's new values reach the native side.
                this.Filters = this.Filters;
            }
        }
        #endregion

        private void NativeTextfieldContentChanged(object sender, EventArgs e)
        {
            if (hasFocus)
            {
                // Metrics are refreshed before TextChanged is raised, so handlers reading Text or
                // NumLines see the new content.
                UpdateMetrics();
                var textChanged = TextChanged;
                if (textChanged != null)
                {
                    textChanged(this, new EventArgs());
                }

                // Once the native keyboard is no longer shown, the engine's touch focus is reset.
                if (!nativeTextfield.IsKeyboardVisible())
                {
                    FlashEngine.Instance.TouchManager.ResetFocus();
                }
            }
        }

        /// <summary>
        /// Level 0 addresses this class's own tokens, and higher levels are passed down with level
        /// minus one. Tokens 1 to 9 write fields directly, with no change check or reformat, while
        /// 10 and up go through the property setters and so reformat. Setting token 1 or 2 replaces
        /// the whole event invocation list.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    // Tokens 30 to 33 and 38 (Length, NumLines, TextWidth, TextHeight and Bounds)
                    // have no setter, so assigning them is accepted and ignored instead of
                    // throwing.
                    case 30: 
                        break;

                    case 31: 
                        break;

                    case 32: 
                        break;

                    case 33: 
                        break;

                    case 38: 
                        break;

                    case 1:
                        TextChanged = ((global::Ixtarex.Engine.UI.Flash.Text.Textfield.TextChangedDelegate)(value));
                        break;

                    case 2:
                        Hyperlink = ((global::Ixtarex.Engine.UI.Flash.Text.Textfield.HyperlinkDelegate)(value));
                        break;

                    case 3:
                        metrics = ((global::Ixtarex.Engine.UI.Flash.Text.TextfieldMetrics)(value));
                        break;

                    case 4:
                        mutableData = ((global::Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData)(value));
                        break;

                    case 5:
                        nativeTextfield = ((global::Ixtarex.Engine.UI.Flash.Text.NativeTextfield)(value));
                        break;

                    case 6:
                        hasFocus = ((bool)(value));
                        break;

                    case 7:
                        height = ((float)(value));
                        break;

                    case 8:
                        autoHeight = ((bool)(value));
                        break;

                    case 9:
                        styleSheet = ((global::Ixtarex.Engine.UI.Flash.Text.StyleSheet)(value));
                        break;

                    case 10:
                        TextColor32 = ((global::Ixtarex.Engine.UI.Flash.Color32)(value));
                        break;

                    case 11:
                        TextColor = ((uint)(value));
                        break;

                    case 12:
                        FontName = ((string)(value));
                        break;

                    case 13:
                        FontSize = ((int)(value));
                        break;

                    case 14:
                        Align = ((global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign)(value));
                        break;

                    case 15:
                        VAlign = ((global::Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign)(value));
                        break;

                    case 16:
                        Leading = ((int)(value));
                        break;

                    case 17:
                        LetterSpacing = ((int)(value));
                        break;

                    case 18:
                        DisplayAsPassword = ((bool)(value));
                        break;

                    case 19:
                        Multiline = ((bool)(value));
                        break;

                    case 20:
                        WordWrap = ((bool)(value));
                        break;

                    case 21:
                        AntiSpillType = ((global::Ixtarex.Engine.UI.Flash.Text.AntiSpillType)(value));
                        break;

                    case 22:
                        Restrict = ((string)(value));
                        break;

                    case 23:
                        MaxChars = ((int)(value));
                        break;

                    case 24:
                        GridFitType = ((global::Ixtarex.Engine.UI.Flash.Text.GridFitType)(value));
                        break;

                    case 25:
                        TextfieldType = ((global::Ixtarex.Engine.UI.Flash.Text.TextfieldType)(value));
                        break;

                    case 26:
                        StyleSheet = ((global::Ixtarex.Engine.UI.Flash.Text.StyleSheet)(value));
                        break;

                    case 27:
                        TextFormat = ((global::Ixtarex.Engine.UI.Flash.Text.TextFormat)(value));
                        break;

                    case 28:
                        HtmlText = ((string)(value));
                        break;

                    case 29:
                        Text = ((string)(value));
                        break;

                    case 34:
                        Width = ((float)(value));
                        break;

                    case 35:
                        Height = ((float)(value));
                        break;

                    case 36:
                        KeyboardType = ((global::Ixtarex.Engine.UI.Flash.Text.NativeTextfield.SoftKeyboardType)(value));
                        break;

                    case 37:
                        TextDefinition = ((global::Ixtarex.Engine.UI.Flash.Text.EditTextDefinition)(value));
                        break;

                    default:
                        // Any other level-0 token is not part of this class and throws with the
                        // token.
                        throw new global::Ixtarex.Aspects.FastAccessException(token);
                }
                return;
            }

            // Tokens of a deeper level belong to a base class; the level is decreased by one on
            // each step down.
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
        }

        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            // Uses the same token numbers as SetFastValue; value-type members are returned boxed,
            // and 30 to 38 return computed values.
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return this.TextChanged;
                    case 2: return this.Hyperlink;
                    case 3: return this.metrics;
                    case 4: return this.mutableData;
                    case 5: return this.nativeTextfield;
                    case 6: return this.hasFocus;
                    case 7: return this.height;
                    case 8: return this.autoHeight;
                    case 9: return this.styleSheet;
                    case 10: return this.TextColor32;
                    case 11: return this.TextColor;
                    case 12: return this.FontName;
                    case 13: return this.FontSize;
                    case 14: return this.Align;
                    case 15: return this.VAlign;
                    case 16: return this.Leading;
                    case 17: return this.LetterSpacing;
                    case 18: return this.DisplayAsPassword;
                    case 19: return this.Multiline;
                    case 20: return this.WordWrap;
                    case 21: return this.AntiSpillType;
                    case 22: return this.Restrict;
                    case 23: return this.MaxChars;
                    case 24: return this.GridFitType;
                    case 25: return this.TextfieldType;
                    case 26: return this.StyleSheet;
                    case 27: return this.TextFormat;
                    case 28: return this.HtmlText;
                    case 29: return this.Text;
                    case 30: return this.Length;
                    case 31: return this.NumLines;
                    case 32: return this.TextWidth;
                    case 33: return this.TextHeight;
                    case 34: return this.Width;
                    case 35: return this.Height;
                    case 36: return this.KeyboardType;
                    case 37: return this.TextDefinition;
                    case 38: return this.Bounds;
                    default: throw new global::Ixtarex.Aspects.FastAccessException(token);
                }
            }

            // Reads for deeper levels are passed to the base with the level decreased by one, as
            // in SetFastValue.
            return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
        }

        /// <summary>
        /// Name-to-token table for this class, built on the first call to how and then reused.
        /// </summary>
        static private global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized on a static method locks on the type, so only one thread builds the map. A
        /// name found here is tagged with its level in bits 24 and up: FontSize at level 0 gives
        /// 13, and at level 2 gives 13 | (2 &lt;&lt; 24) = 33554445. A name not found here is
        /// looked up by the base with the level increased by one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        new protected static int how(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // The capacity of 38 matches the 38 entries, which use tokens 1 to 38, all below
                // bit 24, so the level tag never overlaps a token.
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(38)
            {
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextChanged"), 1},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Hyperlink"), 2},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "metrics"), 3},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "mutableData"), 4},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "nativeTextfield"), 5},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "hasFocus"), 6},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "height"), 7},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "autoHeight"), 8},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "styleSheet"), 9},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextColor32"), 10},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextColor"), 11},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "FontName"), 12},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "FontSize"), 13},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Align"), 14},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "VAlign"), 15},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Leading"), 16},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "LetterSpacing"), 17},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "DisplayAsPassword"), 18},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Multiline"), 19},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "WordWrap"), 20},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "AntiSpillType"), 21},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Restrict"), 22},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "MaxChars"), 23},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "GridFitType"), 24},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextfieldType"), 25},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "StyleSheet"), 26},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextFormat"), 27},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "HtmlText"), 28},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Text"), 29},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Length"), 30},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "NumLines"), 31},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextWidth"), 32},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextHeight"), 33},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Width"), 34},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Height"), 35},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "KeyboardType"), 36},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "TextDefinition"), 37},
            {new global::Ixtarex.Aspects.FastTokenKey(@"[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Text.Textfield", "Bounds"), 38},
            };
            }

            int result;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // Names not listed here are resolved by the InteractiveObject table one level up,
                // whose result already carries its own level tag.
                result = global::Ixtarex.Engine.UI.Flash.Display.InteractiveObject.hpq(fastTokenKey, level + 1);
            }
            else
            {
                // Only local hits are tagged here; the base lookup applies its own tag.
                result |= level << 24;
            }

            return result;
        }
    }

    /// <summary>
    /// The TextLineMetrics class contains information about the text position and measurements of a single text line in a TextField object. Each line of text in a text field has a set of measurements.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct TextLineMetrics
    {
        /// <summary>
        /// Each property returns its backing field unchanged and there are no setters, so a default
        /// instance reports zero for every measurement.
        /// </summary>
        private float ascent;
        private float descent;
        private float x;
        private float y;
        private float width;
        private float height;
        private int charIndex;
        private int charCount;

        public float Ascent
        {
            get { return ascent; }
        }

        public float Descent
        {
            get { return descent; }
        }

        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }

        public float Width
        {
            get { return width; }
        }

        public float Height
        {
            get { return height; }
        }

        public int CharIndex
        {
            get { return charIndex; }
        }

        public int CharCount
        {
            get { return charCount; }
        }
    }
}
