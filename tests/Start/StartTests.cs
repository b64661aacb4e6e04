using System;
using System.IO;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Tests.Engine;
using UserInterface.Bridges.Gameplay;
using UserInterface.Managers;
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
		readonly StringWriter output = new StringWriter();
		readonly ConsoleScreen screen;
		World world;

		public StartTests()
		{
			federation = new Federation(global::Start.Program.ClientId, server.EnvironmentSwitcherUrl);
			screen = new ConsoleScreen(output, app.RunFrame);
		}

		static string Screen => ConsoleScreen.Dump(ConsoleScreen.ActiveStage);
		static RootManager Root => ConsoleScreen.ActiveStage?.GetChildByName("root") as RootManager;
		static JObject Profile(string dataDir) => JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "profile.json")));

		void StartRoot(string rootClass, string menu, string dataDir = null, bool embedded = false)
		{
			world = global::Start.Program.Create(app, federation, dataDir ?? GameHost.DefaultDataDir, rootClass, embedded, server.State);
			Shows(menu);
		}

		/// <summary>Runs frames until a visible line of the screen is the menu's class.</summary>
		static void Shows(string menu)
		{
			Frames.RunUntil(() => Array.Exists(Screen.Split('\n'), l => l.TrimStart().StartsWith(menu + " ") && l.Contains(" visible ")), 10000);
		}

		[Fact]
		public void RootMetaShowsMainWithTheDataValuesAndATapOpensItsMenu()
		{
			StartRoot("RootMeta", "Main");

			var profile = Profile(GameHost.DefaultDataDir);
			string name = "\"" + (string)profile["PlayerName"] + "\"";
			string energy = "\"" + (int)profile["Energies"]["Energy"] + "/" + (int)profile["MaxEnergies"]["Energy"] + "\"";
			Frames.RunUntil(() => Screen.Contains(name) && Screen.Contains(energy), 10000);
			Assert.Equal(world.Authentication.Session.FedId, world.GetProfile().FedId);

			screen.Execute("tap menu_journal_today/btn_close");
			screen.Execute("wait 800");
			screen.Execute("tap btn_champions");
			Shows("ChampionInventory");
		}

		[Fact]
		public void AMissionGoesFromTheHubIntoBattleAndBackThroughTheLevelLoads()
		{
			StartRoot("RootMeta", "Main");
			// the hint's texts come from the loadingHints string table, not the raw ids
			var hints = JObject.Parse(File.ReadAllText(Path.Combine(GameHost.DefaultDataDir, "strings", "en", "loadingHints.json")));

			// a mission start as the player makes it: Solo -> the first node -> Battle -> Battle, the partial team confirmed
			screen.Execute("tap menu_journal_today/btn_close");
			screen.Execute("wait 1500");
			Shows("PushNotification");
			foreach (var command in new[] { "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000", "tap node_mission1", "wait 2000", "tap mc_missionPopUp/btn_battle", "wait 3000", "tap btn_battle", "wait 1000", "tap ui_genericAlert/btn_confirm" })
			{
				screen.Execute(command);
			}
			// both ways go through the loading level, which stays up with its hint before the next level
			void ThroughTheLoadingLevel()
			{
				Shows("LoadingScreen");
				screen.Execute("wait 1000");
				Assert.IsType<UserInterface.RootLoading>(Root);
				Assert.Contains("mc_loadingHint", Screen);
				Assert.Contains(hints.Properties(), p => Screen.Contains("\"" + p.Value + "\""));
				Assert.DoesNotContain("\"loadingHints.", Screen);
			}
			ThroughTheLoadingLevel();
			Shows("HUD");
			Assert.IsType<UserInterface.RootAction>(Root);

			Root.GetBridge<GameplayBridge>().LoadHUB();
			ThroughTheLoadingLevel();
			Shows("Main");
			Assert.IsType<UserInterface.RootMeta>(Root);
		}

		[Fact]
		public void RootPreLoadingAsksTheAgeOfAProfileWithNone()
		{
			var dir = Frames.TempDir();
			foreach (var file in Directory.GetFiles(GameHost.DefaultDataDir)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			var profile = Profile(dir);
			profile["MyUserDetails"]["Age"] = 0;
			profile["BirthdateNeeded"] = true;
			File.WriteAllText(Path.Combine(dir, "profile.json"), profile.ToString());

			StartRoot("RootPreLoading", "AgeGating", dir);
			screen.Execute("wait 3000");
			Assert.Contains("FirstLoading", Screen);
			// the gate holds the start on the preloading level
			Assert.IsType<UserInterface.RootPreLoading>(Root);

			// the age, then the birthdate the profile needs; the gate done, the start goes on to the hub
			screen.Execute("type tf_input 25");
			screen.Execute("tap mc_checkBoxMale");
			screen.Execute("wait 400");
			screen.Execute("tap btn_confirm");
			Shows("AgeGatingEnterBirthday");
			screen.Execute("type tf_monthInput 1");
			screen.Execute("type tf_yearInput 2000");
			screen.Execute("wait 400");
			screen.Execute("tap menu_ageGatingEnterBirthday/btn_confirm");
			Shows("Main");
			Assert.IsType<UserInterface.RootMeta>(Root);
			Assert.Equal(DateTime.UtcNow.Year - 2000, world.GetProfile().MyUserDetails.Age);
			Assert.False(world.GetProfile().IsBirthdateNeeded());

			// with no gate needed any more, the preloading level's splash goes on to the hub by itself
			world.LoadLevelFromFile("preloading");
			Shows("FirstLoading");
			Assert.IsType<UserInterface.RootPreLoading>(Root);
			Shows("Main");
			Assert.IsType<UserInterface.RootMeta>(Root);
		}

		[Fact]
		public void RootPreLoadingAsksTheBirthdateOverAgeGatingWhenNeeded()
		{
			var dir = Frames.TempDir();
			foreach (var file in Directory.GetFiles(GameHost.DefaultDataDir)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			var profile = Profile(dir);
			profile["BirthdateNeeded"] = true;
			File.WriteAllText(Path.Combine(dir, "profile.json"), profile.ToString());

			// AgeGating pushes the birthday popup from its own push: each menu has focus before it loses it.
			StartRoot("RootPreLoading", "AgeGatingEnterBirthday", dir);
			screen.Execute("type tf_monthInput 7");
			screen.Execute("type tf_yearInput 2005");

			Assert.True(((Ixtarex.Engine.UI.Flash.Display.InteractiveObject)ConsoleScreen.Find(ConsoleScreen.ActiveStage, "menu_ageGatingEnterBirthday/btn_confirm")).MouseEnabled);
		}

		[Fact]
		public void EmbeddedModeLinksTheClientToAServerWorldOnLoopback()
		{
			StartRoot("RootMeta", "Main", embedded: true);

			var link = world.Client.CurrentClientLink;
			Assert.True(link.IsReady);
			Assert.Equal(1, link.EmbeddedWorld.Server.ConnectedClientCount);
			// linked after the first level: the server world loads it, and reads the CRM (Start's seeding of crm.json) with the player's session
			Assert.Equal(world.CurrentLevelPath, link.EmbeddedWorld.CurrentLevelPath);
			var crm = JObject.Parse(File.ReadAllText(Path.Combine(GameHost.DefaultDataDir, "crm.json")));
			Assert.Equal((bool)crm.SelectToken("game.CrashlyticsParams.Enable"), (bool)link.HandshakeReply["EnableCrashlytics"]);

			// Setting -> Language: the request runs on the server world, which writes the profile field at the platform; its answer comes back
			screen.Execute("tap menu_journal_today/btn_close");
			screen.Execute("wait 800");
			screen.Execute("tap btn_settings");
			screen.Execute("wait 800");
			screen.Execute("tap menu_setting/list_tabs/item_1");
			screen.Execute("wait 800");
			screen.Execute("tap btn_language1");
			screen.Execute("wait 800");
			screen.Execute("tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => Screen.Contains("\"Boutique\""), 10000);
			Assert.Equal("\"fr\"", server.State.FindAccount(world.Authentication.Session.FedId.ToString()).Profile["language"].ToString(Newtonsoft.Json.Formatting.None));
		}

		public void Dispose()
		{
			world?.Dispose();
			foreach (var w in app.Worlds.ToArray()) w.Dispose();
			federation.Dispose();
			server.Dispose();
		}
	}
}
