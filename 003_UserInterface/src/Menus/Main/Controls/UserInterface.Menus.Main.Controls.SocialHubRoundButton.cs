/*
 * Adds a text-backing bitmap to a round red-dot button, sizing and centring it on the label
 * whenever the text is refreshed. It also exposes that bitmap through the IFastAccess token
 * scheme. Tokens are resolved by a static map, and the level argument walks up to the base class
 * for keys this class doesn't own.
 */
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
namespace UserInterface.Menus.Main.Controls
{
    internal class SocialHubRoundButton : RedDotVFXButton, IFastAccess
    {
        private BitmapBase LabelBackground;
        /// <summary>
        /// Shared by all instances and built lazily on the first token lookup.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, global::System.Int32> __FastAccessMap;
        public BitmapBase mc_labelBackground => LabelBackground;
        public SocialHubRoundButton(string background)
        {
            AddBackground(background, true, true);
            LabelBackground = new BitmapBase(UserInterface.Assets.menuSocialHub.socialHub_frame_text);
            LabelBackground.Name = "LabelBackground";
            LabelBackground.X = 0f;
            LabelBackground.Y = 10f;
            LabelBackground.Alpha = 0.8f;
            // Inserted at the text field's current index, so the background comes before tf in the
            // content's child list.
            mc_content.AddChildAt(LabelBackground, mc_content.GetChildIndex(tf));
            tf.Filters = TextColors.LightBlueShadowLarge;
        }
        public override void RefreshText()
        {
            base.RefreshText();
            // Pads 40 units beyond the text, e.g. 100 wide text gives a 140 wide background; with
            // no text the bitmap returns to its unscaled width.
            if (tf.TextWidth > 0)
            {
                LabelBackground.Width=tf.TextWidth + 40;
            }
            else
            {
                LabelBackground.ScaleX=1f;
            }
            // Centres on the text field, e.g. tf.X 10, tf.Width 120, background 140 gives X = 10 +
            // (120 - 140) / 2 = 0.
            LabelBackground.X=tf.X + (tf.Width - LabelBackground.Width) / 2f;
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level means the token belongs to an ancestor, so it is passed down one
            // level at a time.
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                // Token 2 is the read-only property, so a write to it is ignored.
                case 2:
                    break;
                case 1:
                    LabelBackground = (BitmapBase)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level != 0)
            {
                object val = base.GetFastValue(token, level - 1);

                result= val;
            }
            else
            {
                object typeHandle;
                switch (token)
                {
                    // Tokens 1 and 2 both yield the same bitmap, one through the field and one
                    // through the property.
                    case 1:
                        typeHandle = LabelBackground;
                        break;
                    case 2:
                        typeHandle = this.mc_labelBackground;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
                result=typeHandle;
            }
            return result;
        }
        /// <summary>
        /// The lock on the type keeps concurrent first calls from racing on the lazy map build.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey , global::System.Int32>
                    (2)
                {
                    {
                        new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.SocialHubRoundButton", 
                            "LabelBackground"),
                        1
                    },
                    {
                        new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.SocialHubRoundButton", 
                            "mc_labelBackground"), 
                        2
                    }
                };
            }
            int result;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // Keys this class doesn't own are resolved by the base lookup one level deeper.
                result= RedDotVFXButton.bpn(fastTokenKey, level + 1);
            }
            else
            {
                // The level sits in bits 24 and up, e.g. token 2 at level 1 becomes 2 | 1 << 24 =
                // 16777218.
                result |= level << 24;
            }
            return result;
        }
    }
}
