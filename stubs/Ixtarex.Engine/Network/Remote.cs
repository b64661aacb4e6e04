// Stand-in of the engine's remote calls: the [Remote] attribute, RPC (a named call of a component's method) and the contexts that send a call to the other side.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RemoteAttribute : Attribute
	{
		public enum Permission
		{
			Any,
			Server,
			Client,
		}

		public RemoteAttribute(Permission caller = Permission.Any, Permission executor = Permission.Any, bool requireAck = true)
		{
			Caller = caller;
			Executor = executor;
			RequireAck = requireAck;
		}

		/// <summary>Who may call the method.</summary>
		public Permission Caller { get; }
		/// <summary>Where the method runs.</summary>
		public Permission Executor { get; }
		public bool RequireAck { get; }
	}

	/// <summary>Where a remote call came from.</summary>
	public class RemoteSource
	{
		public RemoteSource(IChannel channel)
		{
			Channel = channel;
		}

		public IChannel Channel { get; }
		public Session Session => Channel?.Connection?.Session;
	}

	/// <summary>
	/// Decides whether a [Remote] method runs here or is sent to the other side: it is sent when the world is
	/// connected, the call is not itself an incoming call, and this side is not the one the method runs on.
	/// </summary>
	public class RemoteCallContext
	{
		[ThreadStatic] static List<(Component, string)> incoming;

		readonly Component component;
		readonly string methodName;
		readonly bool reliable;
		readonly bool command;

		internal RemoteCallContext(Component component, string methodName, bool reliable, bool command)
		{
			this.component = component;
			this.methodName = methodName;
			this.reliable = reliable;
			this.command = command;
		}

		internal static bool IsIncoming(Component component, string methodName)
		{
			return incoming != null && incoming.Contains((component, methodName));
		}

		/// <summary>Marks the call as arrived from the other side while it starts.</summary>
		internal static IDisposable Incoming(Component component, string methodName)
		{
			incoming = incoming ?? new List<(Component, string)>();
			incoming.Add((component, methodName));
			return new Leave(component, methodName);
		}

		sealed class Leave : IDisposable
		{
			readonly (Component, string) key;
			public Leave(Component c, string m) { key = (c, m); }
			public void Dispose() => incoming.Remove(key);
		}

		internal static bool ShouldSend(Component component, string methodName)
		{
			if (IsIncoming(component, methodName)) return false;
			var sync = component.World?.Synchronization;
			if (sync == null || !sync.IsConnected) return false;
			var method = RPC.FindMethods(component.GetType(), methodName).FirstOrDefault();
			var executor = method?.GetCustomAttribute<RemoteAttribute>()?.Executor ?? RemoteAttribute.Permission.Any;
			bool isServer = component.World.IsServer == true;
			return !(executor == RemoteAttribute.Permission.Server && isServer) && !(executor == RemoteAttribute.Permission.Client && !isServer);
		}

		public bool ShouldInvoke => command ? !IsIncoming(component, methodName) && component.World.Commander.Enabled : ShouldSend(component, methodName);

		/// <summary>Sends the call to the other side (or, for a command, to the commander's next frame).</summary>
		public void Invoke(params object[] args)
		{
			var rpc = new RPC(methodName, component, args) { Reliable = reliable };
			if (command)
			{
				component.World.Commander.AddCommand(rpc);
			}
			else
			{
				component.World.Synchronization.QueueRPC(rpc);
			}
		}

		/// <summary>Sends the call if it should go to the other side; true when it was sent (the caller returns).</summary>
		public bool CheckAndInvoke(params object[] args)
		{
			if (ShouldInvoke)
			{
				Invoke(args);
				return true;
			}
			return false;
		}
	}

	/// <summary>A remote call that waits for the other side's answer.</summary>
	public class RemoteRequestContext
	{
		public class Response
		{
			public enum ResponseCode
			{
				Success,
				Failed,
				Cancelled,
			}

			public Response() { }

			public Response(ResponseCode state, object value, uint id)
			{
				State = state;
				Value = value;
				Id = id;
			}

			public ResponseCode State { get; set; }
			public object Value { get; set; }
			public uint Id { get; set; }
		}

		readonly Component component;
		readonly string methodName;
		readonly TaskCompletionSource<object> answer = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

		internal RemoteRequestContext(Component component, string methodName)
		{
			this.component = component;
			this.methodName = methodName;
		}

		public bool ShouldInvoke => RemoteCallContext.ShouldSend(component, methodName);

		public async Task<object> InvokeAsync(CancellationToken ct, params object[] args)
		{
			var sync = component.World.Synchronization;
			var id = sync.AddRequest(this);
			sync.QueueRPC(new RPC("SendRequest", sync, new RPC(methodName, component, new object[] { ct }.Concat(args).ToArray()), id));
			using (ct.Register(() => answer.TrySetCanceled()))
			{
				return await answer.Task;
			}
		}

		public void SetResponse(Response response)
		{
			switch (response.State)
			{
				case Response.ResponseCode.Success: answer.TrySetResult(response.Value); break;
				case Response.ResponseCode.Cancelled: answer.TrySetCanceled(); break;
				default: answer.TrySetException(new InvalidOperationException(response.Value as string ?? $"{methodName} failed")); break;
			}
		}
	}

	public class RPCInfo
	{
		public RPCInfo(MethodInfo method)
		{
			Method = method;
			RemoteAttribute = method.GetCustomAttribute<RemoteAttribute>();
			Parameters = method.GetParameters();
		}

		public MethodInfo Method { get; }
		public RemoteAttribute RemoteAttribute { get; }
		public ParameterInfo[] Parameters { get; }
	}

	/// <summary>A call of a component's method by name, sent over the network or queued in a command frame.</summary>
	public class RPC
	{
		public RPC(string name, Component component, params object[] args)
		{
			Name = name;
			Component = component;
			Args = (args ?? new object[0]).ToList();
		}

		public string Name { get; }
		public Component Component { get; }
		public List<object> Args { get; }
		public bool Reliable { get; set; } = true;

		internal static IEnumerable<MethodInfo> FindMethods(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name))
				{
					yield return m;
				}
			}
		}

		/// <summary>The method whose parameters take the arguments (a trailing RemoteSource and optional ones may be left out).</summary>
		MethodInfo FindMethod()
		{
			foreach (var m in FindMethods(Component.GetType(), Name))
			{
				var ps = m.GetParameters();
				if (Args.Count > ps.Length) continue;
				bool fits = true;
				for (int i = 0; i < ps.Length && fits; i++)
				{
					if (i < Args.Count)
					{
						var a = Args[i];
						fits = a == null ? !ps[i].ParameterType.IsValueType || ps[i].ParameterType == typeof(CancellationToken) : ps[i].ParameterType.IsInstanceOfType(a) || IsConvertible(a, ps[i].ParameterType);
					}
					else
					{
						fits = ps[i].IsOptional || ps[i].ParameterType == typeof(RemoteSource);
					}
				}
				if (fits) return m;
			}
			throw new MissingMethodException(Component.GetType().Name, Name);
		}

		static bool IsConvertible(object a, Type t) => (a is IConvertible) && (t.IsPrimitive || t.IsEnum);

		object[] BuildArguments(MethodInfo method, IChannel channel)
		{
			var ps = method.GetParameters();
			var values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				var p = ps[i];
				if (p.ParameterType == typeof(RemoteSource))
				{
					values[i] = i < Args.Count && Args[i] != null ? Args[i] : (channel != null ? new RemoteSource(channel) : null);
				}
				else if (p.ParameterType == typeof(CancellationToken))
				{
					values[i] = i < Args.Count && Args[i] is CancellationToken token ? token : Component.CancellationToken;
				}
				else if (i < Args.Count)
				{
					var a = Args[i];
					values[i] = a == null || p.ParameterType.IsInstanceOfType(a) ? a : (p.ParameterType.IsEnum ? Enum.ToObject(p.ParameterType, a) : Convert.ChangeType(a, p.ParameterType));
				}
				else
				{
					values[i] = p.HasDefaultValue ? p.DefaultValue : null;
				}
			}
			return values;
		}

		public void Execute() => Execute(null);

		/// <summary>Runs the call as arrived from the channel's side.</summary>
		public void Execute(IChannel channel)
		{
			var task = ExecuteCore(channel);
			if (task.IsCompleted)
			{
				task.GetAwaiter().GetResult();
			}
			else
			{
				task.FireAndForgetRpc();
			}
		}

		public Task<object> ExecuteAsync() => ExecuteCore(null);

		async Task<object> ExecuteCore(IChannel channel)
		{
			if (Component == null) return null;
			var method = FindMethod();
			object result;
			using (RemoteCallContext.Incoming(Component, Name))
			{
				try
				{
					result = method.Invoke(Component, BuildArguments(method, channel));
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}
			if (result is Task task)
			{
				await task;
				var resultProperty = task.GetType().GetProperty("Result");
				return resultProperty != null && task.GetType().IsGenericType && resultProperty.PropertyType.Name != "VoidTaskResult" ? resultProperty.GetValue(task) : null;
			}
			return result;
		}

		public override string ToString() => $"{Component?.GetType().Name}.{Name}({Args.Count})";
	}

	static class RpcTaskExtensions
	{
		internal static async void FireAndForgetRpc(this Task task)
		{
			try { await task; }
			catch (OperationCanceledException) { }
		}
	}
}
