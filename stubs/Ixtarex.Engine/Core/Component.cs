// Stand-in of the engine core: Component, its attributes and the extension methods the components call.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ComponentAttribute : Attribute
	{
		public ComponentAttribute(string path, bool unique = false) { Path = path; Unique = unique; }
		public string Path { get; }
		public bool Unique { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class KeepInHeadlessModeAttribute : Attribute
	{
		public KeepInHeadlessModeAttribute(bool keep = true) { Keep = keep; }
		public bool Keep { get; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class VerbAttribute : Attribute
	{
		public VerbAttribute(string name = null) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class LocalizationStringAttribute : Attribute { }

	public delegate void ComponentPropertyChangedHandler(Component sender, string propertyName);

	/// <summary>
	/// Base of every component: lives on a GameObject of a World, which calls its virtuals.
	/// </summary>
	public class Component : IFastAccess
	{
		/// <summary>The world a component built now belongs to (set by the world while it creates one).</summary>
		[ThreadStatic] internal static World constructingWorld;

		public Component()
		{
			World = constructingWorld;
		}

		public World World { get; internal set; }
		public GameObject GameObject { get; internal set; }
		public bool Created { get; internal set; }
		public bool Started { get; internal set; }
		public bool UpdateOnLoad { get; set; }
		public bool UpdateOnPause { get; set; }

		bool enabled = true;
		public bool Enabled
		{
			get => enabled;
			set
			{
				if (this.NotifySet(ref enabled, value))
				{
					if (Created && (GameObject?.Active ?? true))
					{
						if (value) OnActivate(); else OnDeactivate();
					}
				}
			}
		}

		public bool Active => Enabled && (GameObject?.Active ?? true);

		internal CancellationTokenSource cancellation = new CancellationTokenSource();
		public CancellationToken CancellationToken => cancellation.Token;

		public event ComponentPropertyChangedHandler PropertyChanged;

		protected virtual void OnCreate() { }
		protected virtual void OnDestroy() { }

		internal void DoCreate() { OnCreate(); Created = true; }
		internal void DoDestroy() { OnDestroy(); cancellation.Cancel(); Created = false; }
		public virtual void OnStart() { }
		public virtual void OnStop() { }
		public virtual void OnUpdate() { }
		public virtual void OnPostUpdate() { }
		public virtual void OnConstantUpdate() { }
		public virtual void OnEditorUpdate() { }
		public virtual void OnActivate() { }
		public virtual void OnDeactivate() { }
		public virtual void OnBefore3DRender(RenderInfo renderInfo) { }
		public virtual void OnAfter3DRender(RenderInfo renderInfo) { }

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, propertyName);
		}

		internal void RaisePropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

		public override string ToString() => $"{GameObject?.Name}/{GetType().Name}";

		#region Ixtarex.Aspects.IFastAccess (root of the woven chain)
		void IFastAccess.SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
		object IFastAccess.GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new FastAccessException(token);
		}

		protected static int cgc(FastTokenKey fastTokenKey, int level)
		{
			return -1;
		}
		#endregion
	}

	/// <summary>
	/// A component that belongs to one user (FedId) of a manager component (CRM, Social, Clan...).
	/// </summary>
	public class UserComponentBase : Component
	{
		public ManagerBase Manager { get; set; }
		public OnlinePlatform.Credential FedId { get; set; }
		public OnlinePlatform.Session Session => Manager?.Session;
		public bool IsInitialized { get; protected set; }

		protected override void OnCreate()
		{
			base.OnCreate();
			IsInitialized = true;
		}
	}

	public static class ComponentExtentions
	{
		/// <summary>Sets the field and raises PropertyChanged when the value changed.</summary>
		public static bool NotifySet<T>(this Component component, ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			component.RaisePropertyChanged(propertyName);
			return true;
		}

		public static RemoteCallContext RemoteCall(this Component component, bool reliable = true, [CallerMemberName] string methodName = null)
		{
			return new RemoteCallContext(component, methodName, reliable, false);
		}

		public static RemoteCallContext RemoteCommand(this Component component, [CallerMemberName] string methodName = null)
		{
			return new RemoteCallContext(component, methodName, true, true);
		}

		public static RemoteRequestContext RemoteRequest(this Component component, [CallerMemberName] string methodName = null)
		{
			return new RemoteRequestContext(component, methodName);
		}

		/// <summary>A restricted command runs only from the remote side or from this side's own code.</summary>
		public static void ValidateRestrictedCommandSource(this Component component, RemoteSource source, string command)
		{
			if (source != null && source.Channel?.Connection == null)
			{
				throw new InvalidOperationException($"{command}: the source of the command has no connection");
			}
		}

		/// <summary>Index of the component among the components of the same type on its game object.</summary>
		public static int GetNetworkId(this Component component)
		{
			int index = -1;
			if (component.GameObject == null)
			{
				return index;
			}
			foreach (var c in component.GameObject.Components)
			{
				if (c.GetType() == component.GetType())
				{
					++index;
					if (c == component)
					{
						return index;
					}
				}
			}
			return -1;
		}
	}
}

namespace Ixtarex.Engine
{
	/// <summary>An engine assertion that failed (a case the code holds impossible).</summary>
	public class AssertException : Exception
	{
		public AssertException(string message) : base(message) { }
	}
}
