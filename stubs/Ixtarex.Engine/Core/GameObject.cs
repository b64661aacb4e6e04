// Stand-in of the engine core: GameObject, a named node of a world's tree that holds components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Ixtarex.Engine
{
	public class GameObjectTemplate
	{
		public string SourceName { get; set; }
	}

	public class GameObject
	{
		readonly List<Component> components = new List<Component>();
		readonly List<GameObject> children = new List<GameObject>();
		GameObject parent;

		public GameObject(World world, string name, GameObject parent = null, bool isSceneRoot = false)
		{
			World = world;
			Name = name;
			IsSceneRoot = isSceneRoot;
			Parent = parent;
		}

		public World World { get; }
		public string Name { get; set; }
		public bool IsSceneRoot { get; }
		public GameObjectTemplate Template { get; set; }
		public Vector3 WorldPosition { get; set; }
		public Ixtarex.Engine.UI.Flash.Geom.Vector3 LocalPosition { get; set; }
		public Quaternion WorldRotation { get; set; } = Quaternion.Identity;

		public GameObject Parent
		{
			get => parent;
			set
			{
				if (parent == value) return;
				parent?.children.Remove(this);
				parent = value;
				parent?.children.Add(this);
			}
		}

		public IReadOnlyList<GameObject> Children => children;

		/// <summary>The components of this object, in the order they were added.</summary>
		public IEnumerable<Component> Components => components.ToList();

		/// <summary>The components of this object and of every object under it.</summary>
		public IEnumerable<Component> AllComponents => components.ToList().Concat(children.ToList().SelectMany(c => c.AllComponents));

		bool enabled = true;
		public bool Enabled
		{
			get => enabled;
			set
			{
				if (enabled == value) return;
				bool wasActive = Active;
				enabled = value;
				if (wasActive != Active) RaiseActiveChanged();
			}
		}

		public bool Active => enabled && (parent?.Active ?? true);

		/// <summary>Raised when Active changes (through Enabled).</summary>
		public event Action ActiveChanged;

		void RaiseActiveChanged()
		{
			ActiveChanged?.Invoke();
			foreach (var c in AllComponents.Where(c => c.Created && c.Enabled))
			{
				if (c.GameObject.Active) c.OnActivate(); else c.OnDeactivate();
			}
		}

		public string Path => parent == null ? Name : parent.Path + "/" + Name;

		public Component AddComponent(Type type) => World.CreateComponent(type, this);
		public T AddComponent<T>() where T : Component => (T)World.CreateComponent(typeof(T), this);

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public GameObject GetChildByName(string name, bool recursive = true)
		{
			foreach (var child in children)
			{
				if (child.Name == name) return child;
			}
			if (recursive)
			{
				foreach (var child in children)
				{
					var found = child.GetChildByName(name, true);
					if (found != null) return found;
				}
			}
			return null;
		}

		public GameObject AddChild(string name) => new GameObject(World, name, this);

		/// <summary>A child object made from a model or effect file (named after the file, the file as its template).</summary>
		public GameObject AddGameObjectFromFile(string path)
		{
			return new GameObject(World, System.IO.Path.GetFileNameWithoutExtension(path), this) { Template = new GameObjectTemplate { SourceName = path } };
		}

		internal void Attach(Component component)
		{
			components.Add(component);
			component.GameObject = this;
		}

		internal void Detach(Component component) => components.Remove(component);

		/// <summary>Destroys the components of this object and of its children, then leaves the parent.</summary>
		bool disposed;

		/// <summary>True once the object was destroyed.</summary>
		public bool IsDisposed() => disposed;

		public void Destroy()
		{
			disposed = true;
			foreach (var child in children.ToList()) child.Destroy();
			foreach (var c in components.ToList()) World.DestroyComponent(c);
			Parent = null;
		}

		public override string ToString() => Path;
	}
}
