/*
 * Checks two client behaviours. CopyFrom must fill the target's existing collections with the
 * source's entries rather than swap in new ones, and it must hide the copied password behind a
 * mask. A link in embedded mode must come up with an embedded world that has the level the client
 * world loaded and one connected client. Both tests move the engine forward with Frames.RunUntil,
 * so they run one at a time in the Engine collection.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	[Collection("Engine")]
	public class ClientSettingsTests
	{
		[Fact]
		public void CopyFromRefillsTheCollectionsInPlaceAndKeepsThePassword()
		{
			var other = new ClientSettings { ClientMode = ClientComponent.ClientMode.Automatch, ServerType = "arena", Password = "abc" };
			other.MatchmakingFilters["level"] = 3;
			other.CustomControlRequestTimeout.Add(new ClientSettings.TimeoutEntry { RequestName = "Automatch", Timeout = 5000 });
			var mine = new ClientSettings();
			mine.MatchmakingFilters["old"] = 1;
			// The dictionary reference is kept so the test can prove that CopyFrom refills this
			// same instance instead of assigning other's one. The old "old" key must be gone
			// afterwards.
			var filters = mine.MatchmakingFilters;

			mine.CopyFrom(other);

			Assert.Same(filters, mine.MatchmakingFilters);
			Assert.Equal(new[] { "level" }, mine.MatchmakingFilters.Keys.ToArray());
			// After the copy, Password no longer returns the value set on other; only
			// DecryptedPassword does.
			Assert.Equal("***", mine.Password);
			Assert.Equal("abc", mine.DecryptedPassword);
			Assert.Equal(5000, mine.CustomControlRequestTimeout.Single().Timeout);
			Assert.Equal(ClientComponent.ClientMode.Automatch, mine.ClientMode);
		}

		[Fact]
		public void EmbeddedLinkStartsAServerWorldOnTheCurrentLevel()
		{
			// The new application is not kept in a variable: the frames that Frames.RunUntil runs
			// go through GameApplication.Instance.
			new GameApplication();
			var world = new World("Client") { IsServer = false };
			// The loader adds only a ScoreComponent to the scene. The final asserts look for that
			// component in the embedded world.
			world.LevelLoader = (w, level, ct) => { w.AddSceneComponent<ScoreComponent>(); return Task.CompletedTask; };
			var client = world.AddGlobalComponent<ClientComponent>();
			world.Start();
			var loading = world.LoadLevel(LevelArguments.FromFile("arena.level"), CancellationToken.None);
			// Loading has to finish before the link connects, because the embedded world is
			// checked against the client's current level path.
			Frames.RunUntil(() => loading.IsCompleted);

			var link = new ClientLink(client, "embedded");
			link.Settings.ClientMode = ClientComponent.ClientMode.Embedded;
			// ClientMode is set before ConnectLink so that the connection is made in embedded
			// mode.
			var connecting = client.ConnectLink(link);
			Frames.RunUntil(() => connecting.IsCompleted);

			Assert.True(link.IsReady);
			Assert.Equal("arena.level", link.EmbeddedWorld.CurrentLevelPath);
			Assert.NotNull(link.EmbeddedWorld.SceneComponents.GetComponent<ScoreComponent>());
			Assert.Equal(1, link.EmbeddedWorld.Server.ConnectedClientCount);
		}
	}
}
