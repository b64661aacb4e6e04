using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Start
{
    /// <summary>
    /// The program's start: does the host's part. It creates the application and the client world,
    /// has the host stand-in load its data files, opens the platform session of the data's player,
    /// loads the level that shows the root class asked for, then hands stdin/stdout to the console screen.
    /// dotnet run --project Start -- &lt;RootClass&gt; [--data DIR] [--embedded]
    /// </summary>
    public static partial class Program
    {
        public const string ClientId = "1234:56789:1.0.0:start";

        public static int Main(string[] args)
        {
            if (args.Length == 0 || args[0].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: Start <RootClass> [--data DIR] [--embedded]");
                return 2;
            }
            string rootClass = args[0];
            int dataIndex = Array.IndexOf(args, "--data");
            string dataDirectory = dataIndex > 0 && dataIndex + 1 < args.Length ? args[dataIndex + 1] : GameHost.DefaultDataDir;
            bool embedded = args.Contains("--embedded");
            // the device storage (kept language...) is a file beside the program unless the setting names another
            LocalStorage.DefaultPath = LocalStorage.DefaultPath ?? Path.Combine(AppContext.BaseDirectory, "localstorage.json");

            using (var server = PlatformServer.Server.Start(PlatformServer.Server.PortFromSetting()))
            using (var federation = new Federation(ClientId, server.EnvironmentSwitcherUrl))
            {
                var app = new GameApplication(new ApplicationArgs { Offline = false });
                app.ClientId = ClientId;
                var world = Create(app, federation, dataDirectory, rootClass, embedded, server.State);
                ConsoleScreen.Run(Console.In, Console.Out, frame => app.RunFrame(frame));
                world.Dispose();
            }
            return 0;
        }

        /// <summary>The client world with the host's components, the player's session and the first root up.</summary>
        /// <param name="server">The state of the platform server stand-in: it gets the other players of social.json (SeedSocial).</param>
        public static World Create(GameApplication app, Federation federation, string dataDirectory, string rootClass, bool embedded, PlatformServer.State server = null)
        {
            ComponentAssemblies.Add(Assembly.Load("UserInterface"));

            var world = new World("Client") { IsServer = false };
            world.ExceptionOccured += (sender, e) =>
            {
                Console.Out.WriteLine("error: " + e.Exception.GetType().Name + ": " + e.Exception.Message);
                e.Cancel = true;
            };

            // The session of the data's player comes first: the host's user components (profile, CRM,
            // social, clan) take its credential.
            var login = JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "profile.json")));
            string deviceId = (string)login["DeviceId"];
            var session = Await(app, () => federation.OpenSession(new Credential(CredentialType.device_id, deviceId), (string)login["Password"], deviceId));
            (world.Authentication ?? world.AddGlobalComponent<AuthenticationComponent>()).SetSession(session);
            if (server != null)
            {
                SeedSocial(server, dataDirectory, "device_id:" + deviceId);
                SeedProfanity(server, dataDirectory);
                SeedCrm(server, dataDirectory);
            }

            // A level names its root class in the host's data; the first level is the one of the root asked for.
            GameHost.LevelBuilt += (w, path, root) =>
            {
                root = w.CurrentLevel?.Data as string ?? root;
                if (w == world && root != null)
                {
                    // The level's UI object holds its HUD components; a hub level has the menu rooms the UI shows.
                    var ui = w.SceneComponents.AddChild("UI");
                    ui.AddComponent<HudGamepadComponent>();
                    ui.AddComponent<HudComponent>();
                    if (w.GetGlobalComponent<MissionComponent>()?.GetLevel(path)?.Kind == "hub")
                    {
                        w.AddSceneComponent<SocialHUBRoomComponent>();
                        foreach (var room in Enum.GetNames(typeof(UserInterface.Bridges.Animation.RoomTypes)))
                        {
                            w.SceneComponents.AddChild(room).AddComponent<MainMenuRoomComponent>();
                        }
                    }
                    w.AddSceneComponent<SWFComponent>().RootClassName = "UserInterface." + root;
                }
            };
            GameHost.Load(dataDirectory, world);
            // the shop's CRM configuration comes from the platform (config/crm/me) before the first root
            Run(app, () => world.CRM.GetUserComponent<GameCrmComponent>().Refresh(world.CancellationToken));
            if (world.GetGlobalComponent<ControlModeManager>() == null)
            {
                world.AddGlobalComponent<ControlModeManager>();
            }

            var missions = world.GetGlobalComponent<MissionComponent>();
            string firstLevel = missions?.Levels.FirstOrDefault(l => l.RootClass == rootClass)?.Path ?? rootClass;
            var first = LevelArguments.FromFile(firstLevel);
            first.Data = rootClass;
            world.Start();
            Run(app, () => world.LoadLevel(first, world.CancellationToken));
            // the embedded link is made once the first level is up: the server world loads the same level
            if (embedded)
            {
                var client = world.Client ?? world.AddGlobalComponent<ClientComponent>();
                var link = new ClientLink(client, "Embedded");
                link.Settings.ClientMode = ClientComponent.ClientMode.Embedded;
                link.Settings.ServerIp = "127.0.0.1";
                link.Settings.ServerPort = 0;
                // the level's synchronization hears the link ready and starts the synchronization with the server world
                _ = world.Synchronization;
                Run(app, () => client.ConnectLink(link));
                // what the two worlds exchange goes to standard error, beside the logs
                var embeddedServer = link.EmbeddedWorld.Server;
                Console.Error.WriteLine($"embedded server on 127.0.0.1:{embeddedServer.GetEmbededServerPort()}, {embeddedServer.Connections.Count} client(s) connected, handshake reply {link.HandshakeReply?.ToString(Newtonsoft.Json.Formatting.None)}");
                embeddedServer.DataReceived += (sender, e) => Console.Error.WriteLine($"server <- client: {e.Data.Count} bytes");
                embeddedServer.PausingServer += (sender, e) => Console.Error.WriteLine("server: paused by the client");
                embeddedServer.ResumingServer += (sender, e) => Console.Error.WriteLine("server: resumed by the client");
                client.DataReceived += (sender, e) => Console.Error.WriteLine($"client <- server: {e.Data.Count} bytes");
            }

            app.RunFrame(ConsoleScreen.FrameTime);
            return world;
        }

        /// <summary>The other players of social.json become accounts of the server stand-in (their FedId, their name, online as IsOnline); the player's
        /// friends there are connections, the received and sent requests pending requests of the same id; clan.json's clans are its groups.</summary>
        public static void SeedSocial(PlatformServer.State state, string dataDirectory, string playerCredential)
        {
            var social = JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "social.json")));
            lock (state)
            {
                string me = state.FindAccount(playerCredential).FedId;
                var players = social["SocialData"].Concat(social["Directory"] ?? new JArray());
                foreach (var player in players)
                {
                    string fedId = (string)player["FedId"];
                    if (!state.Accounts.ContainsKey(fedId))
                    {
                        state.Accounts[fedId] = new PlatformServer.Account { FedId = fedId, SocialProfile = new JObject { ["name"] = player["Name"], ["avatar"] = player["Avatar"] }, Online = (bool?)player["IsOnline"] == true };
                    }
                }
                PlatformServer.Social.SeedClans(state, JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "clan.json")))["Clans"] as JArray, me);
                foreach (var player in social["SocialData"])
                {
                    string fedId = (string)player["FedId"];
                    switch ((string)player["Type"])
                    {
                        case "Friend":
                            state.Connections.Add((me, fedId, "friend"));
                            state.Connections.Add((fedId, me, "friend"));
                            break;
                        case "ReceivedRequest":
                        case "SentRequest":
                            bool received = (string)player["Type"] == "ReceivedRequest";
                            state.Requests.Add(new JObject { ["id"] = player["RequestId"], ["type"] = "friend", ["from"] = received ? fedId : me, ["to"] = received ? me : fedId, ["status"] = "pending" });
                            break;
                    }
                }
            }
        }

        /// <summary>Starts the task on the application's context and runs frames until it ends (its continuations run in the frames).</summary>
        static T Await<T>(GameApplication app, Func<Task<T>> start)
        {
            Task<T> task = null;
            Run(app, () => task = start());
            return task.Result;
        }

        static void Run(GameApplication app, Func<Task> start)
        {
            Task task;
            using (app.Context.Scope())
            {
                task = start();
            }
            while (!task.IsCompleted)
            {
                app.RunFrame(ConsoleScreen.FrameTime);
                Thread.Sleep(1);
            }
            task.GetAwaiter().GetResult();
        }
    }
}
