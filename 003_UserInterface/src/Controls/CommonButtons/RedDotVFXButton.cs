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
    public class RedDotVFXButton : VFXButton, IHasRedDot, IVFXPlayable, IFastAccess
    {
        // Initialization and Content Setup
        #region Constructors

        #region IHasRedDot Members

        public NewsIcon AssetRedDot
        {
            get
            {
                return mc_newsIcon;
            }
            // Replacing the icon does not add the new one to mc_content or remove the old one from
            // it.
            set
            {
                mc_newsIcon = value;
            }
        }

        /// <summary>
        /// The getter and setter go through AssetRedDot, but the animation calls use mc_newsIcon.
        /// Both refer to the same field, so they always act on one icon.
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return AssetRedDot.Visible;
            }
            set
            {
                // The early return keeps the dot animation from restarting when the value is set
                // to its current state again.
                if (AssetRedDot.Visible == value)
                {
                    return;
                }

                // Visibility is set first, and the branch then reads it back to pick play or
                // release.
                AssetRedDot.Visible = value;
                if (AssetRedDot.Visible)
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
        /// Constructs new RedDotVFXButton with no background asset.
        /// </summary>
        public RedDotVFXButton() : this ("", false)
        { }

        /// <summary>
        /// Constructs new RedDotVFXButton with specified background asset.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        public RedDotVFXButton(string background) : this(background, false)
        { }

        /// <summary>
        /// Constructs new RedDotVFXButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        public RedDotVFXButton(string background, bool isCentered) : this(background, isCentered, true)
        { }

        /// <summary>
        /// Constructs new RedDotVFXButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        /// <param name="ajustTextfield">Defines if the textfield should be ajuted to fit the background.</param>
        public RedDotVFXButton(string background, bool isCentered, bool ajustTextfield) : this(background, isCentered, ajustTextfield, false)
        { }

        /// <summary>
        /// Constructs new RedDotVFXButton with specified arguments.
        /// </summary>
        /// <param name="background">The name of the asset to use as a background.</param>
        /// <param name="isCentered">Defines how the content is being aligned in the button.</param>
        /// <param name="ajustTextfield">Defines if the textfield should be ajuted to fit the background.</param>
        /// <param name="useBasicShadow">Defines if the basic built-in shadow implementation should be used instead of VFX shadow.</param>
        public RedDotVFXButton(string background, bool isCentered, bool ajustTextfield, bool useBasicShadow) : base(background, isCentered, ajustTextfield, useBasicShadow)
        {
            // The field initializer has already created the icon, so it can be attached to the
            // content container that VFXButton provides.
            mc_content.AddChild(mc_newsIcon);
            mc_newsIcon.Name = "mc_newsIcon";
        }

        #endregion

        #region Static and instance members declaration

        #region Fields

        /// <summary>
        /// Each instance owns a separate icon in the "New" style.
        /// </summary>
        protected NewsIcon mc_newsIcon = new NewsIcon(NewsIconType.New);

        #endregion

        #endregion

        #region IFastAccess Members

        /// <summary>
        /// A level of zero handles this class's tokens. Any higher level is passed up to VFXButton
        /// with the level reduced by one.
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
                    // Token 1 sets the field directly, without the ShowRedDot animation logic.
                    mc_newsIcon = (global::UserInterface.Controls.CommonMisc.NewsIcon)value;
                    break;

                case 2:
                    AssetRedDot = (global::UserInterface.Controls.CommonMisc.NewsIcon)value;
                    break;

                case 3:
                    // Token 3 runs the setter's side effects, including starting or releasing the
                    // animation.
                    ShowRedDot = (bool)value;
                    break;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Token numbering matches SetFastValue and the map in bpn.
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
        /// Built lazily. The lookup tokens here are separate from those of RedDotButton.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// The type-level lock keeps the lazy creation of the map from racing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int bpn(FastTokenKey fastTokenKey, int level)
        {
            if (RedDotVFXButton.__FastAccessMap == null)
            {
                RedDotVFXButton.__FastAccessMap = new Dictionary<FastTokenKey, int>()
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotVFXButton", "mc_newsIcon"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotVFXButton", "AssetRedDot"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.RedDotVFXButton", "ShowRedDot"), 3}
                };
            }

            int result;
            if (!RedDotVFXButton.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // Names unknown here are looked up in VFXButton, with level increased by one.
                return VFXButton.bpq(fastTokenKey, level + 1);
            }
            else
            {
                // The inheritance depth is packed from bit 24 upward. For example, token 2 at
                // level 1 gives 0x01000002.
                return result | (level << 24);
            }
        }
        #endregion
    }
}
