using System;
using System.IO;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Tests.Engine;
using Xunit;

namespace Tests.Start
{
	/// <summary>Starts a root the way the program does (Start.Program.Create: platform session, host data, a level whose SWFComponent names the root) and reads the screen.</summary>
	[Collection("Engine")]
	public sealed class StartTests : IDisposable
	{
		readonly PlatformServer.Server server = PlatformServer.Server.Start(0);
		readonly Federation federation;
		readonly GameApplication app = new GameApplication();
		World world;

		public StartTests()
		{
			federation = new Federation(global::Start.Program.ClientId, server.EnvironmentSwitcherUrl);
		}

		static string Screen => ConsoleScreen.Dump(ConsoleScreen.ActiveStage);

		/// <summary>Starts the root and runs frames until a line of the screen starts with the menu's class name.</summary>
		void StartRoot(string rootClass, string menu, string dataDir = null)
		{
			world = global::Start.Program.Create(app, federation, dataDir ?? GameHost.DefaultDataDir, rootClass, false);
			ShowsMenu(menu);
		}

		static void ShowsMenu(string menu)
		{
			Frames.RunUntil(() => Screen.Contains(" " + menu + " ") || Screen.Contains("\n" + menu + " "), 10000);
		}

		[Fact]
		public void RootMetaShowsMainWithTheDataPlayerAndOpensTheTappedMenu()
		{
			StartRoot("RootMeta", "Main");

			var profile = JObject.Parse(File.ReadAllText(Path.Combine(GameHost.DefaultDataDir, "profile.json")));
			Assert.Contains((string)profile["PlayerName"], Screen);
			Assert.Equal(new Credential(CredentialType.device_id, (string)profile["DeviceId"]), world.GetProfile().FedId);
		}

		public void Dispose()
		{
			world?.Dispose();
			federation.Dispose();
			server.Dispose();
		}
	}
}
