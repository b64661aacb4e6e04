// Stand-in of the engine's BitStream: a byte stream (byte-aligned, little-endian) that writes and reads values by type, with game objects and components as paths in the stream's world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public interface ISerializationContext
	{
		void Initialize(object value, Type type);
		bool IsFullWriteRequired(object value);
		bool DidValueChange(object value);
	}

	/// <summary>Types whose names a stream may carry (enabled by assembly).</summary>
	public static class TypeID
	{
		static readonly List<Assembly> assemblies = new List<Assembly>();

		public static void EnableAssembly(Assembly assembly)
		{
			lock (assemblies) if (!assemblies.Contains(assembly)) assemblies.Add(assembly);
		}

		public static Type Resolve(string name)
		{
			lock (assemblies)
			{
				foreach (var a in assemblies)
				{
					var t = a.GetType(name);
					if (t != null) return t;
				}
			}
			return Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? throw new TypeLoadException($"type {name} is not enabled");
		}

		public static string NameOf(Type type)
		{
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				return type.GetGenericTypeDefinition().FullName + "[" + string.Join(",", type.GetGenericArguments().Select(NameOf)) + "]";
			}
			return type.FullName;
		}

		public static Type ResolveName(string name)
		{
			int open = name.IndexOf('[');
			if (open < 0 || name.EndsWith("[]") && name.IndexOf('[') == name.Length - 2)
			{
				return name.EndsWith("[]") ? ResolveName(name.Substring(0, name.Length - 2)).MakeArrayType() : Resolve(name);
			}
			var definition = Resolve(name.Substring(0, open));
			var inner = name.Substring(open + 1, name.Length - open - 2);
			var parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < inner.Length; i++)
			{
				if (inner[i] == '[') depth++;
				else if (inner[i] == ']') depth--;
				else if (inner[i] == ',' && depth == 0) { parts.Add(inner.Substring(start, i - start)); start = i + 1; }
			}
			parts.Add(inner.Substring(start));
			return definition.MakeGenericType(parts.Select(ResolveName).ToArray());
		}
	}

	public class BitStream
	{
		public enum AccessMode
		{
			Read,
			Write,
		}

		/// <summary>Keeps the bytes a value was last written as, to tell whether it changed.</summary>
		public class SerializationContextBitstreamDeltaCache : ISerializationContext
		{
			public BitStream Bitstream { get; private set; }
			byte[] bytes = new byte[0];

			public void Initialize(object value, Type type)
			{
				Bitstream = value as BitStream;
				bytes = Bitstream?.ToArray() ?? new byte[0];
			}

			public bool IsFullWriteRequired(object value) => true;
			public bool DidValueChange(object value) => !(value is BitStream b) || !b.ToArray().SequenceEqual(bytes);
		}

		public class ContainerInfo
		{
			readonly BitStream stream;
			internal ContainerInfo(BitStream stream) { this.stream = stream; }
			public int ByteCount => (int)stream.data.Length;
		}

		MemoryStream data;
		BinaryWriter writer;
		BinaryReader reader;

		public BitStream(object context, AccessMode mode)
		{
			Context = context;
			OpenStream(new byte[0], 0, mode);
		}

		public BitStream(ArraySegment<byte> bytes, object context)
		{
			Context = context;
			var copy = new byte[bytes.Count];
			Array.Copy(bytes.Array, bytes.Offset, copy, 0, bytes.Count);
			OpenStream(copy, copy.Length, AccessMode.Read);
		}

		public BitStream(byte[] bytes, object context) : this(new ArraySegment<byte>(bytes), context) { }

		/// <summary>The world whose game objects and components the stream names.</summary>
		public object Context { get; }
		World World => Context as World;
		public AccessMode Mode { get; private set; }
		public bool EnableProfiling { get; set; }
		public ContainerInfo Container => new ContainerInfo(this);
		public bool IsEmpty => data.Length == 0;

		public void OpenStream(byte[] bytes, int length, AccessMode mode)
		{
			Mode = mode;
			data = new MemoryStream();
			data.Write(bytes, 0, System.Math.Min(length, bytes.Length));
			data.Position = mode == AccessMode.Read ? 0 : data.Length;
			writer = new BinaryWriter(data, Encoding.UTF8, true);
			reader = new BinaryReader(data, Encoding.UTF8, true);
		}

		public byte[] ToArray() => data.ToArray();
		public ArraySegment<byte> Pack() => new ArraySegment<byte>(data.ToArray());
		public int Tell() => (int)data.Position;
		public void Seek(int position) { data.Position = position; if (Mode == AccessMode.Write) data.SetLength(position); }
		public void Clear() { data.SetLength(0); data.Position = 0; }

		public bool CanRead<T>() => data.Position < data.Length;
		public bool SupportsDeltaSynchronization(Type type) => false;
		public ISerializationContext MakeSerializationContext(Type type) => new SerializationContextBitstreamDeltaCache();

		#region Writing
		public void WriteBool(bool value) => writer.Write(value);
		public void WriteInt(int value, int? bits = null) => writer.Write(value);
		public void Write(BitStream other) => writer.Write(other.ToArray());
		public void Write<T>(T value) => Write(value, typeof(T), null);
		public void WriteDelta(object value, Type type, ISerializationContext context) => Write(value, type, null);

		public void Write(object value, Type type, int? bits)
		{
			if (type == typeof(BitStream)) { Write((BitStream)value); return; }
			if (type == typeof(CancellationToken) || type == typeof(RemoteSource)) return;
			if (typeof(Type).IsAssignableFrom(type))
			{
				writer.Write(value != null);
				if (value != null) writer.Write(TypeID.NameOf((Type)value));
				return;
			}
			if (type == typeof(object) || type.IsInterface || type.IsAbstract)
			{
				writer.Write(value != null);
				if (value == null) return;
				if (value is CancellationToken || value is RemoteSource) { writer.Write(""); return; }
				writer.Write(TypeID.NameOf(value.GetType()));
				Write(value, value.GetType(), bits);
				return;
			}
			if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null)
			{
				writer.Write(value != null);
				if (value == null) return;
				type = Nullable.GetUnderlyingType(type) ?? type;
			}
			if (type.IsEnum) { writer.Write(Convert.ToInt64(value)); return; }
			switch (value)
			{
				case bool b: writer.Write(b); return;
				case byte b: writer.Write(b); return;
				case int i: writer.Write(i); return;
				case uint u: writer.Write(u); return;
				case long l: writer.Write(l); return;
				case ulong ul: writer.Write(ul); return;
				case short sh: writer.Write(sh); return;
				case float f: writer.Write(f); return;
				case double d: writer.Write(d); return;
				case decimal m: writer.Write(m); return;
				case string s: writer.Write(s); return;
				case DateTime dt: writer.Write(dt.ToBinary()); return;
				case TimeSpan ts: writer.Write(ts.Ticks); return;
				case Guid g: writer.Write(g.ToByteArray()); return;
				case byte[] bytes: writer.Write(bytes.Length); writer.Write(bytes); return;
				case ArraySegment<byte> seg: writer.Write(seg.Count); writer.Write(seg.Array, seg.Offset, seg.Count); return;
				case GameObject go: writer.Write(go.Path); return;
				case UnresolvedGameObject ugo: writer.Write(ugo.Path ?? ""); return;
				case Component c: writer.Write(c.GameObject?.Path ?? ""); writer.Write(TypeID.NameOf(c.GetType())); writer.Write(c.GetNetworkId()); return;
				case RPC rpc: WriteRpc(rpc); return;
			}
			var dictionaryType = DictionaryInterface(type);
			if (dictionaryType != null)
			{
				var args = dictionaryType.GetGenericArguments();
				var pairs = ((IEnumerable)value).Cast<object>().ToList();
				writer.Write(pairs.Count);
				foreach (var pair in pairs)
				{
					Write(pair.GetType().GetProperty("Key").GetValue(pair), args[0], null);
					Write(pair.GetType().GetProperty("Value").GetValue(pair), args[1], null);
				}
				return;
			}
			if (value is IEnumerable items)
			{
				var itemType = ElementType(type);
				var list = items.Cast<object>().ToList();
				writer.Write(list.Count);
				list.ForEach(x => Write(x, itemType, null));
				return;
			}
			foreach (var member in Members(type))
			{
				Write(member.GetValue(value), member.FieldOrPropertyType, null);
			}
		}

		void WriteRpc(RPC rpc)
		{
			Write(rpc.Component, typeof(Component), null);
			writer.Write(rpc.Name);
			writer.Write(rpc.Reliable);
			writer.Write(rpc.Args.Count);
			foreach (var arg in rpc.Args) Write(arg, typeof(object), null);
		}
		#endregion

		#region Reading
		public bool ReadBool() => reader.ReadBoolean();
		public bool PeekBool() { var p = data.Position; var b = reader.ReadBoolean(); data.Position = p; return b; }
		public int ReadInt(int? bits = null) => reader.ReadInt32();
		public T Read<T>() => (T)Read(typeof(T), null);
		public object ReadDelta(Type type, ISerializationContext context, int? bits) => Read(type, bits);

		public object Read(Type type, int? bits)
		{
			if (type == typeof(CancellationToken)) return CancellationToken.None;
			if (type == typeof(RemoteSource)) return null;
			if (typeof(Type).IsAssignableFrom(type)) return reader.ReadBoolean() ? TypeID.ResolveName(reader.ReadString()) : null;
			if (type == typeof(object) || type.IsInterface || type.IsAbstract)
			{
				if (!reader.ReadBoolean()) return null;
				var name = reader.ReadString();
				return name == "" ? null : Read(TypeID.ResolveName(name), bits);
			}
			if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null)
			{
				if (!reader.ReadBoolean()) return null;
				type = Nullable.GetUnderlyingType(type) ?? type;
			}
			if (type.IsEnum) return Enum.ToObject(type, reader.ReadInt64());
			if (type == typeof(bool)) return reader.ReadBoolean();
			if (type == typeof(byte)) return reader.ReadByte();
			if (type == typeof(int)) return reader.ReadInt32();
			if (type == typeof(uint)) return reader.ReadUInt32();
			if (type == typeof(long)) return reader.ReadInt64();
			if (type == typeof(ulong)) return reader.ReadUInt64();
			if (type == typeof(short)) return reader.ReadInt16();
			if (type == typeof(float)) return reader.ReadSingle();
			if (type == typeof(double)) return reader.ReadDouble();
			if (type == typeof(decimal)) return reader.ReadDecimal();
			if (type == typeof(string)) return reader.ReadString();
			if (type == typeof(DateTime)) return DateTime.FromBinary(reader.ReadInt64());
			if (type == typeof(TimeSpan)) return new TimeSpan(reader.ReadInt64());
			if (type == typeof(Guid)) return new Guid(reader.ReadBytes(16));
			if (type == typeof(byte[])) return reader.ReadBytes(reader.ReadInt32());
			if (type == typeof(ArraySegment<byte>)) return new ArraySegment<byte>(reader.ReadBytes(reader.ReadInt32()));
			if (type == typeof(GameObject)) return World?.FindGameObject(reader.ReadString());
			if (type == typeof(UnresolvedGameObject)) return new UnresolvedGameObject(World, reader.ReadString());
			if (typeof(Component).IsAssignableFrom(type)) return ReadComponent();
			if (type == typeof(RPC)) return ReadRpc();

			var dictionaryInterface = DictionaryInterface(type);
			if (dictionaryInterface != null)
			{
				var args = dictionaryInterface.GetGenericArguments();
				var dict = Activator.CreateInstance(type);
				var indexer = type.GetProperty("Item", args[1], new[] { args[0] });
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++) { var k = Read(args[0], null); indexer.SetValue(dict, Read(args[1], null), new[] { k }); }
				return dict;
			}
			if (typeof(IEnumerable).IsAssignableFrom(type))
			{
				var itemType = ElementType(type);
				int count = reader.ReadInt32();
				var items = Enumerable.Range(0, count).Select(_ => Read(itemType, null)).ToList();
				if (type.IsArray)
				{
					var array = Array.CreateInstance(itemType, count);
					for (int i = 0; i < count; i++) array.SetValue(items[i], i);
					return array;
				}
				var collection = Activator.CreateInstance(type);
				var add = type.GetMethod("Add", new[] { itemType }) ?? type.GetMethod("Enqueue", new[] { itemType });
				items.ForEach(x => add.Invoke(collection, new[] { x }));
				return collection;
			}

			var instance = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
			foreach (var member in Members(type))
			{
				var v = Read(member.FieldOrPropertyType, null);
				member.SetValue(instance, v);
			}
			return instance;
		}

		Component ReadComponent()
		{
			var path = reader.ReadString();
			var type = TypeID.ResolveName(reader.ReadString());
			int index = reader.ReadInt32();
			var go = World?.FindGameObject(path);
			return go?.Components.Where(c => c.GetType() == type).ElementAtOrDefault(index);
		}

		RPC ReadRpc()
		{
			var component = (Component)Read(typeof(Component), null);
			var name = reader.ReadString();
			var reliable = reader.ReadBoolean();
			int count = reader.ReadInt32();
			var args = Enumerable.Range(0, count).Select(_ => Read(typeof(object), null)).ToArray();
			return new RPC(name, component, args) { Reliable = reliable };
		}
		#endregion

		static Type DictionaryInterface(Type type)
		{
			return type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
		}

		static Type ElementType(Type type)
		{
			if (type.IsArray) return type.GetElementType();
			var enumerable = type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return enumerable?.GetGenericArguments()[0] ?? typeof(object);
		}

		/// <summary>Public fields and read/write properties, in declaration order.</summary>
		static IEnumerable<FieldOrPropertyInfo> Members(Type type)
		{
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) yield return new FieldOrPropertyInfo(f);
			foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null))
			{
				yield return new FieldOrPropertyInfo(p);
			}
		}
	}

	public enum NetworkPacketType : byte
	{
		Synchronization,
		RPC,
		Frame,
		SimpleServerData,
		Ping,
		Custom,
	}

	/// <summary>A packet: its type, then its content.</summary>
	public class NetworkPacket
	{
		NetworkPacket(NetworkPacketType type, BitStream stream)
		{
			PacketType = type;
			BitStream = stream;
		}

		public NetworkPacketType PacketType { get; }
		public BitStream BitStream { get; }

		public static NetworkPacket CreatePacket(World world, NetworkPacketType type)
		{
			var stream = new BitStream(world.BitstreamContext, BitStream.AccessMode.Write);
			stream.Write((byte)type, typeof(byte), null);
			return new NetworkPacket(type, stream);
		}

		public static NetworkPacket CreatePacket(BitStream stream)
		{
			var type = (NetworkPacketType)(byte)stream.Read(typeof(byte), null);
			return new NetworkPacket(type, stream);
		}
	}
}
