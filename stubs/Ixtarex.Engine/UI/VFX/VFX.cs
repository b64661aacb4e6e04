// Stand-in of the engine's 3D-in-UI layer (Ixtarex.Engine.UI.VFX, Ixtarex.Engine.UI.Flash.Media): effect instances and their manager, the world display holding them. No model is loaded or drawn.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Media
{
	/// <summary>A sprite that shows 3D content (effects, models) inside the UI.</summary>
	public class WorldDisplay : Sprite
	{
		GameObject rootObject;

		/// <summary>The game object under which the 3D content of this display is placed.</summary>
		public GameObject RootObject => rootObject ??= Stage?.World != null ? new GameObject(Stage.World, Name) : null;
	}
}

namespace Ixtarex.Engine
{
	public class AnimatorEventArgs : EventArgs
	{
		public AnimatorEventArgs(string name, string clipName) { Name = name; ClipName = clipName; }
		public string Name { get; }
		public string ClipName { get; }
	}
}

namespace Ixtarex.Engine
{
	/// <summary>The animator of a model placed in the world (an effect spawned by the UI): plays its clips with the world's frames.</summary>
	public class EmbeddedAnimatorComponent : Component
	{
		readonly Ixtarex.Engine.UI.VFX.VFXAnimator animator;

		public EmbeddedAnimatorComponent()
		{
			animator = new Ixtarex.Engine.UI.VFX.VFXAnimator(this);
		}

		public string CurrentClipName
		{
			get => animator.CurrentClipName;
			set { animator.CurrentClipName = value; Time = 0; }
		}

		public bool Loop { get => animator.Loop; set => animator.Loop = value; }

		/// <summary>Milliseconds played of the current clip.</summary>
		public float Time { get; set; }

		/// <summary>How fast the clips play (1: real time).</summary>
		public float TimeScale { get; set; } = 1;

		public event EventHandler<AnimatorEventArgs> EventHandlers
		{
			add => animator.EventHandlers += value;
			remove => animator.EventHandlers -= value;
		}

		public override void OnUpdate()
		{
			float ms = (float)World.DeltaTime.Milliseconds * TimeScale;
			Time += ms;
			animator.Advance(ms);
		}
	}
}

namespace Ixtarex.Engine.UI.VFX
{
	/// <summary>The clips of an effect: a clip runs ClipDuration milliseconds, then raises "clipEnd".</summary>
	public class VFXAnimator
	{
		readonly object sender;

		public VFXAnimator() { sender = this; }
		internal VFXAnimator(object sender) { this.sender = sender; }

		public static float ClipDuration = 1000;

		string currentClipName;
		float clipTime;
		int clipsSet;

		public bool Loop { get; set; }

		public string CurrentClipName
		{
			get => currentClipName;
			set
			{
				currentClipName = value;
				clipTime = 0;
				clipsSet++;
			}
		}

		public event EventHandler<AnimatorEventArgs> EventHandlers;

		internal void Advance(float ms)
		{
			if (currentClipName == null)
			{
				return;
			}
			clipTime += ms;
			if (clipTime >= ClipDuration)
			{
				string ended = currentClipName;
				bool stops = !Loop;
				int set = clipsSet;
				clipTime = Loop ? clipTime - ClipDuration : 0;
				// The handlers read the clip that ended as the current one; it stops after them unless they set another.
				EventHandlers?.Invoke(sender, new AnimatorEventArgs("clipEnd", ended));
				if (stops && set == clipsSet)
				{
					currentClipName = null;
				}
			}
		}
	}

	/// <summary>An effect instance: a display object naming its model file, played with frames.</summary>
	public class VFX : DisplayObject
	{
		public VFX(GameObject gameObject, string filename)
		{
			GameObject = gameObject;
			Filename = filename;
			Name = System.IO.Path.GetFileNameWithoutExtension(filename ?? "");
			// A clip set on the animator plays with the frames (Play only starts the default clip).
			NeedsAdvance = true;
		}

		public string Filename { get; }

		/// <summary>Milliseconds played of the current clip.</summary>
		public float Time { get; set; }
		public GameObject GameObject { get; }
		public VFXAnimator AnimatorComponent { get; } = new VFXAnimator();
		public float UniformScale { get; set; } = 1;
		public bool Loop { get => AnimatorComponent.Loop; set => AnimatorComponent.Loop = value; }
		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
			if (AnimatorComponent.CurrentClipName == null)
			{
				AnimatorComponent.CurrentClipName = "default";
			}
			NeedsAdvance = true;
		}

		public void Stop()
		{
			IsPlaying = false;
			NeedsAdvance = false;
		}

		/// <summary>Centres the effect on its origin.</summary>
		public void Center() { }

		public override void Advance(ref TimeSpan dt)
		{
			if (IsPlaying || AnimatorComponent.CurrentClipName != null)
			{
				Time += (float)dt.TotalMilliseconds;
				AnimatorComponent.Advance((float)dt.TotalMilliseconds);
			}
		}

		public override Rectangle UpdateLocalBounds() => new Rectangle(-UniformScale / 2, -UniformScale / 2, UniformScale, UniformScale);
	}

	/// <summary>Gives effect instances by file and takes them back.</summary>
	public class VFXManager
	{
		public enum ReleaseMode
		{
			None,
			Keep,
			InOut,
			MANUAL,
			RemovedFromStage,
			SparseRealtimeMesh,
			AUTO,
			COMPLETE,
			COMPONENT,
			DELAYED,
			LAST_LIST,
			MANIFEST,
			MANUAL_NO_VERSIONING,
			RELEASE_ON_STOP,
			TweenFinished,
		}

		readonly List<VFX> instances = new List<VFX>();

		public VFXManager(World world) { World = world; }

		public World World { get; }

		public VFX GetInstance(string filename, ReleaseMode mode = ReleaseMode.None)
		{
			var vfx = new VFX(World != null ? new GameObject(World, System.IO.Path.GetFileNameWithoutExtension(filename ?? "")) : null, filename);
			if (mode == ReleaseMode.RemovedFromStage)
			{
				// Already on its way off the stage: stopped and forgotten, not removed a second time.
				vfx.RemovedFromStage += (s, e) => { vfx.Stop(); lock (instances) instances.Remove(vfx); };
			}
			lock (instances) instances.Add(vfx);
			return vfx;
		}

		public void ReleaseInstance(DisplayObject instance)
		{
			if (instance is VFX vfx)
			{
				vfx.Stop();
				lock (instances) instances.Remove(vfx);
			}
			instance?.Parent?.RemoveChild(instance);
		}

		public void Destroy()
		{
			VFX[] all;
			lock (instances) all = instances.ToArray();
			foreach (var vfx in all)
			{
				ReleaseInstance(vfx);
			}
		}
	}
}

namespace Ixtarex.Engine.UI.VFX
{
	/// <summary>A holder of effect instances of one file: gives a free one or a new one, takes them back.</summary>
	public class VFXPool : Ixtarex.Engine.UI.Flash.Media.WorldDisplay
	{
		readonly Stack<VFX> free = new Stack<VFX>();

		public VFXPool(string filename, int count, bool loop)
		{
			Filename = filename;
			Loop = loop;
			for (int i = 0; i < count; ++i)
			{
				free.Push(new VFX(null, filename) { Loop = loop });
			}
		}

		public string Filename { get; }
		public bool Loop { get; }

		public VFX GetInstance()
		{
			var vfx = free.Count > 0 ? free.Pop() : new VFX(null, Filename) { Loop = Loop };
			AddChild(vfx);
			vfx.Play();
			return vfx;
		}

		public void ReleaseInstance(VFX vfx)
		{
			if (vfx == null)
			{
				return;
			}
			vfx.Stop();
			RemoveChild(vfx);
			free.Push(vfx);
		}
	}
}

namespace Ixtarex.Engine.UI.Flash.Media
{
	public class VideoPlaybackEventArgs : EventArgs
	{
		public enum StatusCode
		{
			PLAYBACK_STARTED,
			PLAYBACK_COMPLETE,
			COMPLETE,
			COMPLETED,
		}

		public VideoPlaybackEventArgs(StatusCode code) { Code = code; }
		public StatusCode Code { get; }
	}

	/// <summary>
	/// A video of the given size. Setting File starts it; no frame is decoded: it plays for
	/// <see cref="Duration"/> milliseconds of frames, then reports PLAYBACK_COMPLETE.
	/// </summary>
	public class Video : Ixtarex.Engine.UI.Flash.Display.DisplayObject
	{
		public static float Duration = 3000;

		readonly int width, height;
		string file;
		float played;

		public Video(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public event EventHandler<VideoPlaybackEventArgs> PlaybackChanged;

		public bool IsPlaying { get; private set; }

		public string File
		{
			get => file;
			set
			{
				file = value;
				played = 0;
				IsPlaying = value != null;
				NeedsAdvance = IsPlaying;
				if (IsPlaying)
				{
					PlaybackChanged?.Invoke(this, new VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode.PLAYBACK_STARTED));
				}
			}
		}

		/// <summary>Goes to this time (milliseconds) of the video.</summary>
		public void Seek(float ms)
		{
			played = ms;
		}

		public override void Advance(ref TimeSpan dt)
		{
			if (!IsPlaying)
			{
				return;
			}
			played += (float)dt.TotalMilliseconds;
			if (played >= Duration)
			{
				IsPlaying = false;
				NeedsAdvance = false;
				PlaybackChanged?.Invoke(this, new VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode.PLAYBACK_COMPLETE));
			}
		}

		public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds() => new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, width, height);
	}
}
