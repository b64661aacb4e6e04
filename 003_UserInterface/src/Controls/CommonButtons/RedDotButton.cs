using System.Collections.Generic;

using UserInterface.Managers;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonMisc;

using Ixtarex.Util;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// A button that suggest there is a new content to check out
    /// </summary>
    public class RedDotButton : SimpleButton, IHasRedDot, IFastAccess
    {
        // Initialization and Content Setup
        #region Constructors

        #region IHasRedDot Members

        public NewsIcon AssetRedDot
        {
            // This returns the same instance that ShowRedDot reads and animates.
            get
            {
                return mc_newsIcon;
            }
            // Setting a new icon only changes the field. The new icon is not added to mc_content,
            // and the old one stays as a child.
            set
            {
                mc_newsIcon = value;
            }
        }

        /// <summary>
        /// The getter reads mc_newsIcon directly, so the icon must never be null. After AssetRedDot
        /// is replaced, the dot state comes from the new icon.
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            set
            {
                // Returning early when the visibility is unchanged keeps PlayAnimation from
                // restarting the dot and ReleaseAnimation from running twice.
                if (mc_newsIcon.Visible == value)
                {
                    return;
                }

                // Visibility is set before the animation call, so the branch below always follows
                // the value that was just stored.
                mc_newsIcon.Visible = value;
                if (mc_newsIcon.Visible)
                {
                    mc_newsIcon.PlayAnimation();
                }
                else
                {
                    mc_newsIcon.ReleaseAnimation();
                }
            }
        }

        #endregion

        /// <summary>
        /// Constructs new RedDotButton with no background asset.
        /// </summary>
        public RedDotButton() : this ("", false)
        { }

        /// <summary>
        /// Constructs new RedDotButton with specified background asset.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        public RedDotButton(string background) : this(background, false)
        { }

        /// <summary>
        /// Constructs new RedDotButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        public RedDotButton(string background, bool isCentered) : this(background, isCentered, true)
        { }

        /// <summary>
        /// Constructs new RedDotButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        /// <param name="ajustTextfield">Defines if the textfield should be ajuted to fit the background.</param>
        public RedDotButton(string background, bool isCentered, bool ajustTextfield) : this(background, isCentered, ajustTextfield, false)
        { }

        /// <summary>
        /// Constructs new RedDotButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        /// <param name="ajustTextfield">Defines if the textfield should be ajuted to fit the background.</param>
        /// <param name="useBasicShadow">Defines if the basic built-in shadow implementation should be used instead of VFX shadow.</param>
        /// <param name="heightBoundRatio">Defines how much the button can grow over its original height (from asset).</param>
        public RedDotButton(string background, bool isCentered, bool ajustTextfield, bool useBasicShadow, float heightBoundRatio = 1f) : base(background, isCentered, ajustTextfield, useBasicShadow, heightBoundRatio)
        {
            // The icon is added as a child of mc_content, which comes from the base button, so it
            // is laid out with the rest of the button content. The field initializer runs before
            // the base constructor, so mc_newsIcon already exists here.
            mc_content.AddChild(mc_newsIcon);
            mc_newsIcon.Name = "mc_newsIcon";
        }

        #endregion

        #region Static and instance members declaration

        #region Fields

        /// <summary>
        /// Each button gets its own icon, created in the "New" style when the object is built.
        /// </summary>
        protected NewsIcon mc_newsIcon = new NewsIcon(NewsIconType.New);
        #endregion

        #endregion

        #region IFastAccess Members

        /// <summary>
        /// A level other than zero means the token belongs to a base class. The call is passed up
        /// one level with level reduced by one, so level 0 always means this class.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    // Token 1 writes the field directly, so the visibility check and animation
                    // logic in ShowRedDot do not run.
                    mc_newsIcon = (global::UserInterface.Controls.CommonMisc.NewsIcon)value;
                    break;

                case 2:
                    AssetRedDot = (global::UserInterface.Controls.CommonMisc.NewsIcon)value;
                    break;

                case 3:
                    // Token 3 goes through the ShowRedDot setter, so changing the visibility
                    // starts or releases the animation.
                    ShowRedDot = (bool)value;
                    break;

                default:
                    // Any token outside 1 to 3 at this level is rejected with an exception.
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads use the same token and level scheme as SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return mc_newsIcon;

                case 2:
                    return AssetRedDot;

                case 3:
                    return ShowRedDot;

                default:
                    throw new FastAccessException(token);
            }
        }

        #endregion

        #region Fast access support

        /// <summary>
        /// Maps a member name to its local token. The map is built on the first lookup.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Synchronized locks the type, so concurrent first calls cannot build the map twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int bpm(FastTokenKey fastTokenKey, int level)
        {
            if (RedDotButton.__FastAccessMap == null)
            {
                RedDotButton.__FastAccessMap = new Dictionary<FastTokenKey, int>()
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotButton", "mc_newsIcon"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotButton", "AssetRedDot"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotButton", "ShowRedDot"), 3}
                };
            }

            int result;
            if (!RedDotButton.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // A name not found here is looked up in SimpleButton with level one higher, so the
                // returned level counts how many classes up the member lives.
                return SimpleButton.bpy(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes in the bits from 24 upward and the local token in the low bits.
                // For example, token 3 found two classes up gives 3 | (2 << 24) = 0x02000003.
                return result | (level << 24);
            }
        }
        #endregion
    }
}
