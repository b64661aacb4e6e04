/*
 * Bridges tie a UI piece to the RootManager. The constructor stores the root and its stage,
 * subscribes to the global debug-change event and creates a tween cancellation token. Destroy
 * undoes this in a fixed order: it unsubscribes, raises BridgeDestroyed, clears Root and Stage,
 * then cancels the token. Subclasses override the debug handler and the dependency-loading hooks;
 * by default, loading completes at once with a null result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using UserInterface.Managers;
using Ixtarex.Util;

namespace UserInterface.Bridges
{
    public class BridgeEventArgs : Ixtarex.Engine.UI.Flash.Events.Event
    {
        public BridgeEventArgs(bool bubbles = true, bool cancelable = true) : base(bubbles, cancelable)
        {

        }
    }

    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public abstract class Bridge
    {
        public const int UNASSIGNED_INDEX = -1;
        public const string UNASSIGNED_ID = "unassigned";
        public const int UNASSIGNED_INVENTORY_ID = -1;
        public const string UNASSIGNED_PATH = "./";
        public const string INVALID_SKILLID = "generic_passive";

        public delegate void BridgeEventHandler(object sender, BridgeEventArgs args);
        public event BridgeEventHandler BridgeDestroyed;

        public Stage Stage { get; private set; }
        public RootManager Root { get; private set; }
        public PlayerProfileComponent Profile { get => Root?.Profile; }

        protected TweenCancellationToken _cancellationToken;

        public Bridge(RootManager root)
        {
            Root = root;
            // Root must not be null, because Stage is read from it straight away.
            Stage = Root.Stage;

            Root.GlobalEventDispatcher.DebugChanged += DebugChangedHandler;

            _cancellationToken = new TweenCancellationToken();
        }

        public virtual void Destroy()
        {
            // Destroy must run at most once, since Root is null after the first call.
            Root.GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;

            // Raised before Root and Stage are cleared, so handlers can still read them.
            DispatchBridgeDestroyed(new BridgeEventArgs());

            Stage = null;
            Root = null;

            // The guard avoids a second invoke if the token was already cancelled elsewhere.
            if (!_cancellationToken.HasBeenInvoked)
            {
                _cancellationToken.Invoke();
            }
        }

        protected virtual void DispatchBridgeDestroyed(BridgeEventArgs args)
        {
            BridgeDestroyed?.Invoke(this, args);
        }

        protected virtual void DebugChangedHandler(EventDispatcher sender, Event e)
        {

        }

        public virtual Task AsyncLoadDependencies(CancellationToken ct)
        {
            // Ignores the token and finishes at once, so subclasses with nothing to load need no
            // override.
            return Task.FromResult<object>(null);
        }

        public virtual void LoadDependenciesFailed(System.OperationCanceledException e)
        {

        }

    }
}
