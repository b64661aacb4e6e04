/*
 * Base class shared by the journal pages. On focus-in it finds or creates the journal navigation
 * control, selects this page's Tab and shows it, and routes the freemium bar's back action to
 * OnBackPressed. On focus-out it hides the navigation and clears that back action. Its IFastAccess
 * members expose Tab under token 1 and hand other levels to MenuBase.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.ActivityJournal.Controls;


namespace UserInterface.Menus.ActivityJournal
{

    public abstract class JournalMenu : MenuBase, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The navigation tab selected on every focus-in; DailyQuests sets it in its constructor.
        /// </summary>
        public JournalTab Tab { get; set; }

        public JournalMenu() : base() { }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Show navigation
            JournalNavigation navigation = Root.GetControl<JournalNavigation>();
            // The first journal page to gain focus creates and registers the navigation, and later
            // focus-ins on any journal page reuse that registered instance.
            if (navigation == null)
            {
                navigation = new JournalNavigation();
                navigation.Name = "ui_journalNavigation";
                Root.LayerNavigation.AddChild(navigation);
                Root.RegisterControl(navigation);
            }

            navigation.CurrentTab = Tab;
            navigation.Show();
            
            // Listeners
            FreemiumBar bar = Root.GetControl<FreemiumBar>();
            // Only one back handler is held at a time: the page that gained focus last owns it,
            // and OnFocusOut resets it to null.
            bar.OnBackPressed = OnBackPressed;
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            // Hide navigation
            JournalNavigation navigation = Root.GetControl<JournalNavigation>();
            navigation.Hide();

            // Listeners
            FreemiumBar bar = Root.GetControl<FreemiumBar>();
            bar.OnBackPressed = null;
        }

        protected virtual void OnBackPressed()
        {
            // Does nothing when the menu is detached or Root has no RootClass; otherwise it pops
            // every menu stacked above RootClass.
            if (Root == null || Stage == null || Root.RootClass == null) return;
            MenuStack.PopAllAbove(Root.RootClass);
        }

        #region IFastAccess

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: this.Tab = (JournalTab)value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
                base.SetFastValue(token, level - 1, value);
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return this.Tab;
                    default: throw new FastAccessException(token);
                }
            }
            else
                return base.GetFastValue(token, level - 1);
        }
        /// <summary>
        /// The same scheme as in DailyQuests: "Tab" returns 1 | (level &lt;&lt; 24), and any other
        /// key is looked up in MenuBase with level + 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]

        protected static new int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(1) { { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.JournalMenu", "Tab"), 1 } }; }
            int value;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out value)) { value = MenuBase.GetFastToken(fastTokenKey, level + 1); }
            else { value |= (level << 24); }
            return value;
        }
        #endregion
        /// <summary>
        /// Forwards directly to this class's GetFastToken with the same arguments.
        /// </summary>
        protected static int bgt(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => GetFastToken(fastTokenKey, level);
    }
}
