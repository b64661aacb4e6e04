/*
 * Base for UI containers that put their children under one content sprite and tie their lifetime
 * to the display list. Being added runs Init and then RegisterEventListeners; being removed runs
 * UnregisterEventListeners and then Destroy. Init looks up the RootManager from the stage, and
 * Destroy cancels pending tweens and drops that root, so Root is set only while the container is
 * attached. Show and Hide report entering and leaving the view to the tutorial bridge once a
 * ViewId is assigned. The IFastAccess members and brj read and write members by token, passing
 * others to UIContainer.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using System.Collections.Generic;

namespace UserInterface.Components
{
    public class ContainerBase : UIContainer, IFastAccess
    {
        public RootManager Root { get; protected set; }
        /// <summary>
        /// "unassigned" acts as a sentinel; Show and Hide send tutorial notifications only when
        /// ViewId differs from it exactly.
        /// </summary>
        public string ViewId { get; set; } = "unassigned";

        /// <summary>
        /// Reading returns Visible only, but writing also calls Show or Hide, so the tutorial
        /// bridge hears about the change as well.
        /// </summary>
        public bool DebugShow
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;

                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Given to tweens so they can be cancelled together; InvokeCancellationToken fires it and
        /// swaps in a fresh one.
        /// </summary>
        protected TweenCancellationToken _cancellationToken;

        protected Sprite mc_content;
        public Sprite Content
        {
            get
            {
                return mc_content;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public ContainerBase() : base()
        {
            _cancellationToken = new TweenCancellationToken();
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            AddChild(mc_content);
        }

        protected override void OnAdded()
        {
            // Init runs before RegisterEventListeners, so Root is already available when
            // subclasses register listeners.
            base.OnAdded();

            Init();
            RegisterEventListeners();
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            // Listeners come off before Destroy clears Root, the reverse of the order in OnAdded.
            UnregisterEventListeners();
            Destroy();
        }

        protected virtual void Init()
        {
            // Needs Stage, which is available once the container has been added.
            Root = DisplayObjectUtilities.GetRoot(Stage);
        }

        protected virtual void Destroy()
        {
            // Tweens holding the current token are cancelled before Root is cleared.
            InvokeCancellationToken();
            Root = null;
        }

        protected virtual void RegisterEventListeners() {}
        protected virtual void UnregisterEventListeners() {}

        public override void Show()
        {
            base.Show();

            if (ViewId != "unassigned")
            {
                // Root is only set between being added and removed; the null checks cover a
                // missing bridge and a missing Root.
                Root?.GetBridge<TutorialBridge>()?.DispatchEnterView(ViewId, true);
            }
        }

        public override void Hide()
        {
            base.Hide();

            if (ViewId != "unassigned")
            {
                Root?.GetBridge<TutorialBridge>()?.DispatchExitView(ViewId);
            }
        }

        public void InvokeCancellationToken()
        {
            // The guard keeps a token from being invoked twice.
            if (!_cancellationToken.HasBeenInvoked)
            {
                _cancellationToken.Invoke();
            }

            // Replaced every time, so later tweens get an uninvoked token; anything still holding
            // the old reference keeps the invoked one.
            _cancellationToken = new TweenCancellationToken();
        }
	void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    // Content has no setter, so token 6 is accepted and ignored here, though
                    // GetFastValue returns it.
                    case 6: break;
                    case 1: _cancellationToken = (TweenCancellationToken) value; break;
                    case 2: mc_content = (Sprite) value; break;
                    case 3: Root = (RootManager) value; break;
                    case 4: ViewId = (string) value; break;
                    case 5: DebugShow = (bool) value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                // Deeper levels go to UIContainer's handler with one level fewer.
                base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return _cancellationToken;
                    case 2: return mc_content;
                    case 3: return Root;
                    case 4: return ViewId;
                    case 5: return DebugShow;
                    case 6: return Content;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
        }
	[MethodImpl(MethodImplOptions.Synchronized)]
	protected static int brj(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
            // Built once on first call; the Synchronized attribute lets only one thread build it.
            __FastAccessMap = new Dictionary<FastTokenKey, int>(6)
 	        {
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "_cancellationToken"), 1 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "mc_content"), 2 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "Root"), 3 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "ViewId"), 4 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "DebugShow"), 5 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ContainerBase", "Content"), 6 }
            };
            }

            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Names not declared here are resolved by UIContainer at level+1.
                token = UIContainer.__ne3d4c169e652bd281002979e(fastTokenKey, level+1);
            }
            else
            {
                // ViewId (4) stays 4 at level 0 and becomes 4 | 1<<24 = 16777220 at level 1.
                token |= (level << 24);
            }

            return token;
        }

        /// <summary>
        /// Both names forward to brj and return the same token for the same key.
        /// </summary>
        protected static int GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brj(fastTokenKey, level);
        protected static int FastAccessInitializer(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brj(fastTokenKey, level);
}
}
