using System;
using System.IO;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Tests.Engine;

namespace Tests.Jobs.Hub
{
	/// <summary>A run of the program (Start.Program.Create) on the data files, driven by the console screen's commands.</summary>
	sealed class HubRun : IDisposable
	{
		readonly PlatformServer.Server server = PlatformServer.Server.Start(0);
		readonly Federation federation;
		readonly GameApplication app = new GameApplication();
		readonly StringWriter output = new StringWriter();
		readonly ConsoleScreen screen;
		public World World { get; }
		public PlatformServer.State Server => server.State;
		public string DataDir { get; }

		/// <param name="editProfile">Changes profile.json of a copy of the data files before the start.</param>
		/// <param name="editData">Changes that copy's folder before the start.</param>
		public HubRun(string rootClass, string menu, Action<JObject> editProfile = null, Action<string> editData = null)
		{
			DataDir = GameHost.DefaultDataDir;
			if (editProfile != null || editData != null)
			{
				DataDir = Frames.TempDir();
				foreach (var file in Directory.GetFiles(GameHost.DefaultDataDir, "*", SearchOption.AllDirectories))
				{
					var copy = Path.Combine(DataDir, Path.GetRelativePath(GameHost.DefaultDataDir, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				var profile = JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "profile.json")));
				editProfile?.Invoke(profile);
				File.WriteAllText(Path.Combine(DataDir, "profile.json"), profile.ToString());
				editData?.Invoke(DataDir);
			}
			federation = new Federation(global::Start.Program.ClientId, server.EnvironmentSwitcherUrl);
			World = global::Start.Program.Create(app, federation, DataDir, rootClass, false, server.State);
			screen = new ConsoleScreen(output, frame => app.RunFrame(frame));
			Shows(menu);
		}

		public static string Screen => ConsoleScreen.Dump(ConsoleScreen.ActiveStage);

		/// <summary>Runs the commands (one a line) and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			output.GetStringBuilder().Clear();
			foreach (var command in commands)
			{
				screen.Execute(command);
			}
			return output.ToString();
		}

		/// <summary>Runs frames until a line of the screen names the class or object (a menu class or a display name).</summary>
		public string Shows(string name, int timeoutMs = 10000)
		{
			Frames.RunUntil(() => Screen.Contains(" " + name + " ") || Screen.Contains("\n" + name + " "), timeoutMs);
			return Screen;
		}

		public void Dispose()
		{
			World?.Dispose();
			federation.Dispose();
			server.Dispose();
		}
	}
}
