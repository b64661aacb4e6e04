// Stand-in of the engine's renderer and touch input: the console screen. It reads commands, one a line, and prints the display list of the active stage as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The screen: commands act on the active stage (<see cref="TouchManager.ActiveStage"/>, set by
	/// SWFComponent when it creates its root):
	///   dump                 the display tree: class, name, visibility, position, text; hidden branches folded
	///   tap NAME[/NAME...]   touch begin, end and tap on the first visible match of the name path, in draw order;
	///                        tap, hold and drag wait (frames in real time) while a blocker covers it, as a finger would
	///   hold NAME[/...]      touch begin, hold, end
	///   drag NAME DX DY      touch begin, a move of DX, DY stage pixels, end
	///   type NAME TEXT       the player types TEXT into an input text field
	///   key back             the device back key (<see cref="Keyboard.Release"/>)
	///   wait MS              runs frames for MS milliseconds
	///   quit                 ends the run
	/// A wrong name or command prints one "error:" line and the screen goes on.
	/// </summary>
	public class ConsoleScreen
	{
		/// <summary>Length of one frame.</summary>
		public static TimeSpan FrameTime = TimeSpan.FromMilliseconds(1000.0 / 30);

		/// <summary>Real time a touch waits for what covers its object to go.</summary>
		public static TimeSpan CoverTimeout = TimeSpan.FromSeconds(3);

		readonly TextWriter output;
		readonly Action<TimeSpan> frame;

		/// <param name="frame">Runs one frame of the world (its update advances SWFComponent, the stage and the tweens).</param>
		public ConsoleScreen(TextWriter output, Action<TimeSpan> frame)
		{
			this.output = output;
			this.frame = frame;
		}

		public static Stage ActiveStage => FlashEngine.Instance.TouchManager.ActiveStage;

		/// <summary>Reads commands until "quit", the end of the input or the game's exit. One frame runs after each command.</summary>
		public static void Run(TextReader input, TextWriter output, Action<TimeSpan> frame)
		{
			var screen = new ConsoleScreen(output, frame);
			string line;
			MenuManager.ExitRequested = false;
			while ((line = input.ReadLine()) != null)
			{
				if (!screen.Execute(line) || MenuManager.ExitRequested)
				{
					break;
				}
			}
		}

		/// <summary>Runs one command; false when it was "quit".</summary>
		public bool Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return true;
			}
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string args = space < 0 ? "" : line.Substring(space + 1).Trim();
			// Input is handled on the main thread's context, as the engine's touches are: awaits started by a tap come back to a frame.
			using var scope = (GameApplication.Instance?.Context ?? ApplicationContext.Default).Scope();
			try
			{
				switch (command)
				{
					case "quit":
						return false;
					case "dump":
						output.Write(Dump(ActiveStage));
						break;
					case "tap":
					case "hold":
						{
							var target = Target(args);
							if (target != null)
							{
								if (command == "tap") FlashEngine.Instance.TouchManager.Tap(target);
								else FlashEngine.Instance.TouchManager.Hold(target, RunFrames);
							}
							break;
						}
					case "drag":
						{
							var parts = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
							var target = parts.Length == 3 ? Target(parts[0]) : null;
							if (target != null)
							{
								FlashEngine.Instance.TouchManager.Drag(target, new Ixtarex.Engine.UI.Flash.Geom.Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)));
							}
							else if (parts.Length != 3)
							{
								output.WriteLine("error: drag takes NAME DX DY");
							}
							break;
						}
					case "type":
						{
							int s = args.IndexOf(' ');
							string name = s < 0 ? args : args.Substring(0, s);
							string text = s < 0 ? "" : args.Substring(s + 1);
							var field = Find(ActiveStage, name) as Textfield;
							if (field == null || field.TextfieldType != TextfieldType.Input)
							{
								output.WriteLine("error: no visible input text field " + name);
								break;
							}
							FlashEngine.Instance.TouchManager.Tap(field);
							field.EnterText(text);
							break;
						}
					case "key":
						if (Enum.TryParse(args, true, out Keyboard.Key key))
						{
							Keyboard.Release(key);
						}
						else
						{
							output.WriteLine("error: unknown key " + args);
						}
						break;
					case "wait":
						if (int.TryParse(args, NumberStyles.Integer, CultureInfo.InvariantCulture, out int ms) && ms >= 0)
						{
							RunFrames(ms);
						}
						else
						{
							output.WriteLine("error: wait takes milliseconds");
						}
						return true;
					default:
						output.WriteLine("error: unknown command " + command);
						return true;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
			frame(FrameTime);
			return true;
		}

		void RunFrames(int ms)
		{
			for (double t = 0; t < ms; t += FrameTime.TotalMilliseconds)
			{
				frame(FrameTime);
			}
		}

		/// <summary>The object a touch on the path reaches; while a blocker covers it, frames run in real time (the platform's answers come) until it goes or CoverTimeout passes.</summary>
		InteractiveObject Target(string path)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (true)
			{
				var obj = Find(ActiveStage, path);
				if (obj == null)
				{
					output.WriteLine("error: no visible object " + path);
					return null;
				}
				var target = TouchManager.ResolveTarget(obj);
				if (target == null)
				{
					output.WriteLine("error: " + path + " takes no touch");
					return null;
				}
				var cover = Cover(ActiveStage, target, TouchManager.TouchPoint(target));
				if (cover == null)
				{
					return target;
				}
				if (watch.Elapsed > CoverTimeout)
				{
					output.WriteLine("error: " + path + " is covered by " + (string.IsNullOrEmpty(cover.Name) ? cover.GetType().Name : cover.Name));
					return null;
				}
				frame(FrameTime);
				System.Threading.Thread.Sleep(FrameTime);
			}
		}

		/// <summary>
		/// A blocker of the target: the last drawn visible object above it (not inside it, not a mask) that takes
		/// touches at the stage point is a sprite whose drawing covers the whole stage. Null when none.
		/// </summary>
		static DisplayObject Cover(Stage stage, InteractiveObject target, Ixtarex.Engine.UI.Flash.Geom.Vector2 point)
		{
			bool above = false;
			DisplayObject top = null;
			void Walk(DisplayObject o)
			{
				if (!o.Visible || o.IsMask)
				{
					return;
				}
				if (o == target)
				{
					above = true;
					return;
				}
				if (above && o is InteractiveObject io && io.MouseEnabled && TouchManager.ResolveTarget(o) != null)
				{
					var local = o.GlobalToLocal(point);
					if ((io.HitRect.IsValid && io.HitRect.ContainsPoint(local)) || (o is Sprite s && s.Graphics.Bounds.IsValid && s.Graphics.Bounds.ContainsPoint(local)))
					{
						top = o;
					}
				}
				if (o is DisplayObjectContainer c)
				{
					foreach (var child in c.Children)
					{
						Walk(child);
					}
				}
			}
			if (stage == null)
			{
				return null;
			}
			Walk(stage);
			if (top is Sprite fill && fill.Graphics.Bounds.IsValid)
			{
				var area = fill.LocalToGlobal(fill.Graphics.Bounds);
				if (area.Left <= 0.5f && area.Top <= 0.5f && area.Right >= stage.StageWidth - 0.5f && area.Bottom >= stage.StageHeight - 0.5f)
				{
					return fill;
				}
			}
			return null;
		}

		/// <summary>The first visible object, in draw order, whose names along the path match (each name a descendant of the previous one, a child before a deeper one).</summary>
		public static DisplayObject Find(DisplayObjectContainer root, string path)
		{
			if (root == null || string.IsNullOrEmpty(path))
			{
				return null;
			}
			return Find(root, path.Split('/', StringSplitOptions.RemoveEmptyEntries), 0);
		}

		static DisplayObject Find(DisplayObjectContainer container, string[] names, int index)
		{
			foreach (var child in container.Children)
			{
				if (child.Visible && child.Name == names[index])
				{
					if (index == names.Length - 1)
					{
						return child;
					}
					if (child is DisplayObjectContainer c)
					{
						var deeper = Find(c, names, index + 1);
						if (deeper != null)
						{
							return deeper;
						}
					}
				}
			}
			foreach (var child in container.Children)
			{
				if (child.Visible && child is DisplayObjectContainer sub)
				{
					var found = Find(sub, names, index);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>One line a node: class, name, position and the text of text fields; a hidden node shows one line and hides its children.</summary>
		public static string Dump(DisplayObject root)
		{
			var sb = new StringBuilder();
			if (root == null)
			{
				sb.AppendLine("(no stage)");
				return sb.ToString();
			}
			Dump(root, 0, sb);
			return sb.ToString();
		}

		static void Dump(DisplayObject obj, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2);
			sb.Append(obj.GetType().Name);
			if (!string.IsNullOrEmpty(obj.Name))
			{
				sb.Append(' ').Append(obj.Name);
			}
			sb.Append(obj.Visible ? " visible" : " hidden");
			sb.Append(" (").Append(Num(obj.X)).Append(", ").Append(Num(obj.Y)).Append(')');
			if (obj is Textfield tf)
			{
				sb.Append(" \"").Append((tf.Text ?? "").Replace("\n", "\\n")).Append('"');
			}
			var container = obj as DisplayObjectContainer;
			if (!obj.Visible)
			{
				if (container != null && container.NumChildren > 0)
				{
					sb.Append(" [").Append(container.NumChildren).Append(" children folded]");
				}
				sb.AppendLine();
				return;
			}
			sb.AppendLine();
			if (container != null)
			{
				foreach (var child in container.Children)
				{
					Dump(child, depth + 1, sb);
				}
			}
		}

		static string Num(float v) => System.Math.Round(v, 1).ToString(CultureInfo.InvariantCulture);
	}
}
