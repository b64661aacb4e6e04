using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Game;
using Tests.Engine;
using UserInterface.Managers;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Social
{
	/// <summary>The guild, the friends, the chat, the profile, run as the program runs them (Start's world, the platform server stand-in).</summary>
	[Collection("Engine")]
	public sealed class SocialJobsTests
	{
		/// <summary>Starts the hub (OneParty shows the chat) and closes what its first focus shows; without ownGuild the guild that the data's player leads is left out of clan.json.</summary>
		static HubRun StartHub(string legalProfile = "Adult", System.Action<Newtonsoft.Json.Linq.JObject> editProfile = null, bool ownGuild = false, string root = "RootMeta")
		{
			// Profile edits are applied after MyLegalProfile is set. The last argument is null
			// when ownGuild is true, and otherwise a hook that edits clan.json in the data
			// directory before start.
			var run = new HubRun(root, "JournalToday", p => { p["MyLegalProfile"] = legalProfile; editProfile?.Invoke(p); }, ownGuild ? null : dir =>
			{
				var file = System.IO.Path.Combine(dir, "clan.json");
				var clan = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
				// Clans whose members include the "$player" placeholder are dropped; ToList
				// snapshots them before any Remove so the array is not changed while it is being
				// walked.
				clan["Clans"].Where(c => c["members"].Any(m => (string)m["fed_id"] == "$player")).ToList().ForEach(c => c.Remove());
				System.IO.File.WriteAllText(file, clan.ToString());
			});
			// The journal and the push notification are closed, leaving the hub's main view ready
			// for taps.
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		/// <summary>Runs frames (real time passes for the network) until the screen holds the text.</summary>
		static string ShowsText(string text)
		{
			// RunUntil reports a timeout with TimeoutException. It is caught so the failure
			// message is the screen dump, and the dump is also written to a file named after the
			// text's length.
			try { Frames.RunUntil(() => HubRun.Screen.Contains(text), 10000); } catch (System.TimeoutException) { System.IO.File.WriteAllText("/tmp/fail-" + text.Length + ".txt", HubRun.Screen); Assert.Fail(HubRun.Screen); }
			return HubRun.Screen;
		}

		/// <summary>Runs frames until the chat client listens to the room at the server stand-in (a message sent before is not streamed to it).</summary>
		static void Listening(HubRun run, string room)
		{
			Frames.RunUntil(() => { lock (run.Server) return run.Server.ChatRooms.TryGetValue(room, out var r) && r.Listeners.Count > 0; }, 10000);
		}

		[Fact]
		public void ChatMessageSentFromTheChatMenuComesBackFromTheServerAndOpensTheSendersProfile()
		{
			using var run = StartHub("OneParty");
			// the message goes out under the name the player has taken since the chat joined
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap btn_changeName", "wait 1000", "type tf_input Brightblade", "tap menu_changeName/btn_confirm");
			// The rename is complete once the ChangeName job is no longer listed on screen.
			Frames.RunUntil(() => !HubRun.Screen.Contains("- ChangeName"));
			run.Do("wait 1000", "tap btn_home", "wait 1000", "tap btn_solo", "wait 1500", "tap ui_minimizedChat/icon_chat", "wait 1000");
			run.Shows("Chat");
			// The test waits for the English global room to have a listener before sending, so the
			// message is streamed back.
			Listening(run, "channel-global-en");
			run.Do("type tf_input Hello guild", "tap btn_send");
			var screen = ShowsText("\"Hello guild\"");
			// The sender label is the new name followed by a colon.
			Assert.Contains("tf_userName visible (114, 0) \"Brightblade:\"", screen);
			// with her representative's portrait
			Assert.Equal("_loaded/heroPortraits/knight_fire.png", ((UserInterface.Components.BitmapBase)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "list_chatItems/holder/item_0/mc_portrait")).Img);

			run.Do("tap list_chatItems/holder/item_0");
			// Tapping the message's row opens the sender's profile under the new name.
			Assert.Contains("\"Brightblade\"", run.Shows("PlayerProfilePopUp"));
		}

		[Fact]
		public void ChangingTheLanguageRejoinsTheGlobalChannelInTheNewLanguage()
		{
			using var run = StartHub("OneParty");
			// The English room is listened to before the switch, so the later wait on the French
			// room proves that a rejoin happened.
			Listening(run, "channel-global-en");
			// This path goes to the settings' second tab, picks language button 1 and confirms.
			run.Do("tap btn_settings", "wait 1000", "tap menu_setting/list_tabs/item_1", "wait 500", "tap btn_language1", "wait 500", "tap ui_genericAlert/btn_confirm");
			Listening(run, "channel-global-fr");
			// After the rejoin, the global chat's room state returns to READY.
			Frames.RunUntil(() => run.World.Social.GetUserComponent<GameGlobalChatComponent>().RoomState == ChatRoomState.READY);
		}

		[Fact]
		public void FriendsTabListsTheFriendsAndAcceptingAPendingRequestMakesAFriend()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			// The pending-requests tab lists Dora first, and accepting her request is confirmed in
			// an alert.
			run.Do("tap list_tabs/holder/item_1", "wait 500", "tap list_socialItems/holder/item_0/btn_add", "wait 500", "tap ui_genericAlert/btn_confirm");
			// The acceptance is seen in local social data only once the connection with Dora has
			// type Friend.
			Frames.RunUntil(() => run.World.Social.GetUserComponent<GameSocialComponent>().SocialData.Exists(s => s.Name == "Dora" && s.Type == SocialConnectionType.Friend));
			run.Do("tap list_tabs/holder/item_0");
			Assert.Contains("\"Dora\"", HubRun.Screen);
		}

		[Fact]
		public void AddingAFoundPlayerSendsARequestToTheServerAndRemovingAFriendDropsTheConnectionThere()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			// The tabs are used only after the RefreshFriends job is no longer listed.
			Frames.RunUntil(() => !HubRun.Screen.Contains("- RefreshFriends"), 10000);
			// Searching for an unknown name first yields the empty-search alert.
			run.Do("tap list_tabs/holder/item_2", "wait 500", "type tf_input Nobody", "tap btn_search");
			ShowsText("\"menu.social_empty_searched_friends\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500", "type tf_input Fay", "tap btn_search");
			ShowsText("\"Fay\"");
			run.Do("wait 1000", "tap list_socialItems/holder/item_0/btn_add", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"menu.social_friend_request_sent_title\"");
			lock (run.Server)
				Assert.Contains(run.Server.Requests, r => (string)r["to"] == "player-fay" && (string)r["status"] == "pending");

			// In manage mode, the first friend row (Bruno) is removed and the removal confirmed.
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "tap list_tabs/holder/item_0", "wait 500", "tap btn_manage", "wait 500", "tap list_socialItems/holder/item_0/btn_remove", "wait 1000", "tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => !HubRun.Screen.Contains("\"Bruno\""), 10000);
			lock (run.Server)
				Assert.DoesNotContain(run.Server.Connections, c => c.To == "friend-bruno");
		}

		[Fact]
		public void CreateGuildRefusesAShortNameThenCreatesTheGuildAtTheServerAndTakesTheCost()
		{
			using var run = StartHub();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_create", "wait 1000");
			// AB is below the accepted name length; the alias NRD stays in place through the
			// retries.
			run.Do("type tf_Nameinput AB", "type tf_Aliasinput NRD", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_error_short_name\"");

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "type tf_Nameinput Iron Wolves", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_error_name_taken\"");
			// Neither refused attempt charges Soft currency.
			Assert.Equal(soft, profile.GetCurrencyAmount("Soft"));
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "type tf_Nameinput Night Riders", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_confirmation\"");
			var clan = run.World.Clan.GetUserComponent<GameClanComponent>().Clan;
			Assert.Equal("Night Riders", clan.Name);
			// A created guild costs 10000 Soft.
			Assert.Equal(soft - 10000, profile.GetCurrencyAmount("Soft"));

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm");
			ShowsText("tf_guildName visible (260, 118) \"Night Riders\"");
			run.Do("wait 1000", "tap btn_checkIn", "wait 500");
			// The first check-in counts exactly once.
			Assert.Equal(1, run.World.Clan.GetUserComponent<GameClanComponent>().NbCheckIn);
		}

		[Fact]
		public void FriendsPortraitOpensTheFriendsProfile()
		{
			using var run = StartHub(ownGuild: true);
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			run.Do("tap list_socialItems/holder/item_0/mc_portrait");
			// The portrait of friend row 0 opens that friend's profile popup.
			Assert.Contains("tf_userName visible (152.8, 260) \"Bruno\"", run.Shows("PlayerProfilePopUp"));
			// Bruno is an officer of the player's guild: his profile names it (the platform's group)
			Assert.Contains("tf_guildName visible", ShowsText("\"Ember Guard\""));
		}
		[Fact]
		public void JoinGuildSuggestsTheServersGuildsFindsOneByNameAndJoinsItThere()
		{
			using var run = StartHub();
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			// The join screen opens with the server's suggested guilds.
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "type tf_input Nobody", "tap btn_search");
			ShowsText("\"guild.search_guild_void\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500", "type tf_input Wolves", "tap btn_search");
			// Searching "Wolves" replaces the suggestions: Sky Lancers disappears, and the found
			// guild's alias IWF fills the info panel.
			Frames.RunUntil(() => !HubRun.Screen.Contains("\"Sky Lancers\""), 10000);
			Assert.Contains("tf_guildAlias visible (112, 255) \"IWF\"", HubRun.Screen);
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			ShowsText("\"guild.join_guild_confirmation\"");
			lock (run.Server)
				Assert.Equal(4, run.Server.Clans["clan1"]["members"].Count());

			// GuildInfo's members, highest battle rating first, with their names and ranks
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "tap list_tabs/holder/item_1", "wait 1000");
			var members = Members(HubRun.Screen);
			Assert.Equal(new[] { "Gus", "Hana", "Chen", "Aria" }, members.Select(m => m.Name));
			Assert.Equal(new[] { "guild.member_officer", "guild.member_members", "guild.member_leader", "guild.member_members" }, members.Select(m => m.Rank));
			// The sort button reorders the same four members.
			run.Do("tap btn_sort", "wait 500");
			// Aria's rating is her four best champions' (stats from the data): between Chen's and Hana's
			Assert.Equal(new[] { "Chen", "Aria", "Hana", "Gus" }, Members(HubRun.Screen).Select(m => m.Name));
		}

		[Fact]
		public void ASecondSearchShowsItsFirstGuildAndJoinJoinsThatOne()
		{
			using var run = StartHub();
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "type tf_input Wolves", "tap btn_search");
			Frames.RunUntil(() => !HubRun.Screen.Contains("\"Sky Lancers\""), 10000);
			// The new result set is selected at 0 again, and the panel follows it
			run.Do("wait 1000", "type tf_input Lancers", "tap btn_search");
			// The panel now shows the alias SKY of the second search's first result.
			ShowsText("tf_guildAlias visible (112, 255) \"SKY\"");
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			ShowsText("\"guild.join_guild_confirmation\"");
			lock (run.Server)
			{
				// clan2 gained the player, while clan1 keeps its three, so the join followed the
				// second search's selection.
				Assert.Equal(3, run.Server.Clans["clan2"]["members"].Count());
				Assert.Equal(3, run.Server.Clans["clan1"]["members"].Count());
			}
		}

		/// <summary>The guild members shown (name, rank string), in list order.</summary>
		static List<(string Name, string Rank, string Item)> Members(string screen)
		{
			// Each match is one GuildMemberItem row, capturing the row's item name and then the
			// first tf_playerName and tf_memberStatus texts after it. The negative lookaheads with
			// lazy repeats keep a match from running into the next row.
			var items = Regex.Matches(screen, @"GuildMemberItem (item_\d+) visible[^\n]*\n(?:(?!GuildMemberItem)[^\n]*\n)*?\s*TextBase tf_playerName visible [^""]*""([^""]*)""(?:(?!GuildMemberItem)[^\n]*\n)*?\s*TextBase tf_memberStatus visible [^""]*""([^""]*)""");
			// Groups are reordered into (Name, Rank, Item); Item is the row name used to tap that
			// member.
			return items.Select(m => (m.Groups[2].Value, m.Groups[3].Value, m.Groups[1].Value)).ToList();
		}

		/// <summary>Another player with a session of its own on the server stand-in, named in its social profile.</summary>
		static Session OtherPlayer(HubRun run, string name)
		{
			// Task.Run runs the async platform calls off the frame loop, and .Result blocks until
			// the session is open.
			return Task.Run(async () =>
			{
				var federation = new Federation(global::Start.Program.ClientId, run.Server.BaseUrl + "/eve");
				var session = await federation.OpenSession(new Credential(CredentialType.device_id, "device-" + name), "secret", "device-" + name);
				await session.GetService<SocialProfileService>().UpdateSocialProfile(default, name);
				return session;
			}).Result;
		}

		/// <summary>The other player joins the clan and tells its wall, as the game does.</summary>
		static void Joins(Session player, string clanId, int battleRating)
		{
			Task.Run(async () =>
			{
				var service = player.GetService<ClanService>();
				await service.JoinClan(default, clanId);
				var clan = await service.GetClan(default, clanId, true);
				// The member's _battle_rating custom field is set after joining, which is where
				// the member list's rating comes from.
				await clan.UpdateMemberCustomFields(clan.Me, new CustomProperties { { "_battle_rating", battleRating } }, default);
				// The join notification on the clan's wall is what tells the host client that the
				// member list changed.
				await clan.SendNotification(default, ClanNotifictionType.UserJoinedClan, null, null);
			}).Wait();
		}

		static string CreateGuild(HubRun run, string name)
		{
			// Every guild created through this helper uses the alias NRD.
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_create", "wait 1000");
			run.Do("type tf_Nameinput " + name, "type tf_Aliasinput NRD", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_confirmation\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"" + name + "\"");
			// The id is read from the host's own clan component after the guild name has appeared.
			return run.World.Clan.GetUserComponent<GameClanComponent>().Clan.Id;
		}

		[Fact]
		public void TheDatasPlayerLeadsItsSeededGuildFromTheStart()
		{
			using var run = StartHub(ownGuild: true, root: "RootSocialHub");
			// the player's guild is loaded at start
			Frames.RunUntil(() => run.World.Clan.GetUserComponent<GameClanComponent>().HasClan, 10000);
			run.Do("tap btn_tab4");
			run.Shows("GuildInfo");
			ShowsText("\"Ember Guard\"");
			// the guild's bank (clan.json's currency) shows beside the shop button
			Assert.Contains("FreemiumBarCurrencyButton mc_guildBankAmount visible", HubRun.Screen);
			// The bank amount is shown with a thousands separator.
			Assert.Contains("TextBase tf visible (18, 25) \"6,000\"", HubRun.Screen);
			run.Do("wait 1000", "tap list_tabs/holder/item_1", "wait 1000");
			var members = Members(HubRun.Screen);
			// Ranks are looked up by name, so this check does not depend on row order.
			Assert.Equal(new[] { "guild.member_leader", "guild.member_officer" }, new[] { "Aria", "Bruno" }.Select(n => members.Single(m => m.Name == n).Rank));
		}

		[Fact]
		public void TheLeaderPromotesDemotesAndKicksMembersWhoJoinedAtTheServer()
		{
			using var run = StartHub();
			var id = CreateGuild(run, "Night Riders");
			Joins(OtherPlayer(run, "Kai"), id, 900);
			Joins(OtherPlayer(run, "Lea"), id, 500);
			run.Do("wait 500", "tap list_tabs/holder/item_1");
			ShowsText("\"Lea\"");
			var members = Members(HubRun.Screen);
			// The creator holds the leader rank.
			Assert.Equal(("Aria", "guild.member_leader"), (members.Single(m => m.Name == "Aria").Name, members.Single(m => m.Name == "Aria").Rank));

			// Row names are taken from the current screen; tapping Kai's row opens the member
			// tooltip, whose promote action is confirmed.
			run.Do("tap list_members/holder/" + members.Single(m => m.Name == "Kai").Item, "wait 500", "tap mc_guildMembertooltip/btn_promote", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"guild.promote_success_title\"");
			string kai;
			lock (run.Server)
			{
				var clan = run.Server.Clans[id];
				kai = (string)clan["members"].Single(m => run.Server.DisplayName((string)m["fed_id"]) == "Kai")["fed_id"];
				Assert.Contains(kai, clan["owners"].Select(o => (string)o));
			}
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500");
			Assert.Equal("guild.member_officer", Members(HubRun.Screen).Single(m => m.Name == "Kai").Rank);

			// The rows are parsed again from the current screen before the next tap.
			run.Do("tap list_members/holder/" + Members(HubRun.Screen).Single(m => m.Name == "Kai").Item, "wait 500", "tap mc_guildMembertooltip/btn_demote", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"guild.demote_success_title\"");
			lock (run.Server)
				Assert.DoesNotContain(kai, run.Server.Clans[id]["owners"].Select(o => (string)o));

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500", "tap list_members/holder/" + Members(HubRun.Screen).Single(m => m.Name == "Lea").Item, "wait 500", "tap mc_guildMembertooltip/btn_kick", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"guild.kick_success_title\"");
			lock (run.Server)
				Assert.Equal(2, run.Server.Clans[id]["members"].Count());
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500");
			Assert.DoesNotContain("\"Lea\"", HubRun.Screen);
		}
			/// <summary>Another player's client says the text in the chat channel or room, through the platform's ChatService.</summary>
		static void Says(Session player, string name, string room, bool channel, string text, string type = "RegularChat")
		{
			Task.Run(async () =>
			{
				var chat = player.GetService<ChatService>();
				// A channel and a room are subscribed to through different calls, both in English.
				var joined = channel ? await chat.SubscribeToChannel(room, "en") : await chat.SubscribeToRoom(room, "en");
				// The text carries its type in brackets before the body (for example
				// "[RegularChat]Hi from Kai"), and the sender is the player's fed id under the
				// given nickname.
				await joined.SendMessage(new ChatUser { Credential = player.FedId, Nickname = name }, "[" + type + "]" + text, ChatApi.MessageType.REGULAR, new CustomProperties(), default);
			}).Wait();
		}

		[Fact]
		public void AnotherPlayersMessageInTheGlobalChannelShowsInTheChatListAndOpensHisProfile()
		{
			using var run = StartHub("OneParty");
			run.Do("tap btn_solo", "wait 1500", "tap ui_minimizedChat/icon_chat", "wait 1000");
			run.Shows("Chat");
			Listening(run, "channel-global-en");
			var kai = OtherPlayer(run, "Kai");
			// Kai creates Red Hawks with an alias so that his profile has a guild to show.
			Task.Run(() => kai.GetService<ClanService>().CreateClan(default, "Red Hawks", customParams: new CustomProperties { { "_alias", "RHK" } })).Wait();
			Says(kai, "Kai", "global", true, "Hi from Kai");
			Assert.Contains("tf_userName visible (114, 0) \"Kai:\"", ShowsText("\"Hi from Kai\""));

			// Kai's profile comes from the platform, with his guild
			run.Do("tap list_chatItems/holder/item_0");
			var profile = run.Shows("PlayerProfilePopUp");
			Assert.Contains("\"Kai\"", profile);
			// The popup's guild name comes from the platform, not from local data.
			Assert.Contains("\"Red Hawks\"", profile);
		}

		[Fact]
		public void TheGuildChannelOfAJoinedGuildCarriesTheMembersMessages()
		{
			using var run = StartHub("OneParty");
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			ShowsText("\"guild.join_guild_confirmation\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "tap btn_home", "wait 1000", "tap btn_solo", "wait 1500", "tap ui_minimizedChat/icon_chat", "wait 1000");
			run.Do("tap menu_chat/list_tabs/holder/item_1", "wait 500");
			Listening(run, "room-clan-clan1");
			var kai = OtherPlayer(run, "Kai");
			// Kai first sends an Enter message with empty text, then speaks.
			Says(kai, "Kai", "clan-clan1", false, "", "Enter");
			Says(kai, "Kai", "clan-clan1", false, "Raid at nine");
			ShowsText("\"Raid at nine\"");
			run.Do("type tf_input On my way", "tap btn_send");
			ShowsText("\"On my way\"");
			lock (run.Server)
				Assert.Contains(run.Server.ChatRooms["room-clan-clan1"].Messages, m => (string)m["message"] == "[RegularChat]On my way");

			// the players present: Aria, who greeted the room she joined with her guild tag, level, rating and representative, and Kai, whose row opens his profile
			var users = Regex.Matches(HubRun.Screen, @"ChatUserItem (item_\d+) visible(?:(?!ChatUserItem)[^\n]*\n)*?\s*TextBase tf_userName visible [^""]*""(?:<font[^>]*>\[\w+\]</font> )?([^""]*)""").ToDictionary(m => m.Groups[2].Value, m => m.Groups[1].Value);
			Assert.Equal(new[] { "Aria", "Kai" }, users.Keys.OrderBy(n => n));
			// Aria's row shows her alias IWF in colour, level 5, and a rating of 1,801 three lines
			// further down.
			Assert.Matches(@"""<font color='#8669cd'>\[IWF\]</font> Aria""\n\s*TextBase tf_playerLevel visible \(26, 78\) ""5""\n(?:.*\n){3}\s*TextBase tf_battleRating visible \(83, 47\) ""1,801""", HubRun.Screen);
			Assert.Equal("_loaded/heroPortraits/knight_fire.png", ((UserInterface.Components.BitmapBase)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "list_userItems/holder/" + users["Aria"] + "/mc_portrait")).Img);
			run.Do("tap list_userItems/holder/" + users["Kai"]);
			Assert.Contains("\"Kai\"", run.Shows("PlayerProfilePopUp"));
		}
		/// <summary>Joins the seeded guild Iron Wolves from JoinGuild's suggestions and opens its GuildInfo.</summary>
		static void JoinIronWolves(HubRun run)
		{
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			ShowsText("\"guild.join_guild_confirmation\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm");
			run.Shows("GuildInfo");
			// Waits once GuildInfo is shown, before the caller's next tap.
			run.Do("wait 1000");
		}

		[Fact]
		public void LeavingTheGuildAsksFirstThenLeavesItAtTheServer()
		{
			using var run = StartHub();
			JoinIronWolves(run);
			// Cancelling the confirmation leaves the player in the guild.
			run.Do("tap btn_leaveGuild", "wait 500", "tap ui_genericAlert/btn_cancel", "wait 500");
			Assert.True(run.World.Clan.GetUserComponent<GameClanComponent>().HasClan);
			run.Do("tap btn_leaveGuild", "wait 500", "tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => !HubRun.Screen.Contains("GuildInfo menu_guildInfo visible"), 10000);
			lock (run.Server)
				Assert.Equal(new[] { "friend-chen", "player-gus", "player-hana" }, run.Server.Clans["clan1"]["members"].Select(m => (string)m["fed_id"]));
		}

		[Fact]
		public void TheGuildShopSellsForGuildCurrency()
		{
			using var run = StartHub();
			JoinIronWolves(run);
			var profile = run.World.GetProfile();
			int guild = profile.GetCurrencyAmount("GuildCurrency"), soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_shop", "wait 2500");
			Assert.Contains("\"shop.guild_soft\"", run.Shows("ShopView"));
			// The first shop item is bought and the purchase confirmed.
			run.Do("tap menu_shop/item_0/btn_purchase", "wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1500");
			Assert.Equal(guild - 30, profile.GetCurrencyAmount("GuildCurrency"));
			// That item trades 30 guild currency for 3000 Soft.
			Assert.Equal(soft + 3000, profile.GetCurrencyAmount("Soft"));
		}

		[Fact]
		public void AMemberWhoIsNoFriendCanBeAskedFromTheGuildList()
		{
			using var run = StartHub();
			JoinIronWolves(run);
			run.Do("tap list_tabs/holder/item_1", "wait 1000");
			run.Do("tap list_members/holder/" + Members(HubRun.Screen).Single(m => m.Name == "Gus").Item, "wait 500");
			// Gus is not a friend, so his tooltip offers add-friend.
			Assert.Contains("SimpleButton btn_addFriend visible", HubRun.Screen);
			run.Do("tap mc_guildMembertooltip/btn_addFriend", "wait 500", "tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => { lock (run.Server) return run.Server.Requests.Any(r => (string)r["to"] == "player-gus" && (string)r["status"] == "pending"); }, 10000);

			// Chen is a friend already: no add-friend button
			ShowsText("\"menu.social_friend_request_sent_body\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000");
			run.Do("tap list_members/holder/" + Members(HubRun.Screen).Single(m => m.Name == "Chen").Item, "wait 500");
			ShowsText("SimpleButton btn_addFriend hidden");
		}

		[Fact]
		public void CheckInRewardIsCollectedAndTheGiftGoesToEveryMemberOncePerDay()
		{
			using var run = StartHub();
			JoinIronWolves(run);
			var profile = run.World.GetProfile();
			int guildCurrency = profile.GetCurrencyAmount("GuildCurrency");
			// After checking in, the player goes back and opens the join screen again, then joins
			// the panel's guild, which leads back to GuildInfo.
			run.Do("tap btn_checkIn", "wait 500", "tap btn_back", "wait 1000", "tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			run.Shows("GuildInfo");
			run.Do("wait 1000", "tap list_tabs/holder/item_1", "wait 1000");
			// The check-in reward waiting to be collected is 10.
			Assert.Contains("tf_rewardAmount visible (1940, 103) \"10\"", HubRun.Screen);
			run.Do("tap btn_Collect", "wait 500");
			ShowsText("\"guild.gc_redirect_inbox_desc\"");
			// Collecting credits nothing directly and instead points to the inbox.
			Assert.Equal(guildCurrency, profile.GetCurrencyAmount("GuildCurrency"));

			// Yes opens the inbox, where the gift waits as a message until claimed
			run.Do("tap ui_genericAlert/btn_confirm", "wait 1000");
			Assert.Contains("\"inbox.guild_gift_title\"", run.Shows("Inbox"));
			// Finds the row the guild gift takes when messages are ordered by category and then by
			// latest expiry first.
			int index = profile.InboxMessages.OrderBy(m => m.MessageCategory).ThenByDescending(m => m.ExpirationDate).ToList().FindIndex(m => m.From == "Guild");
			run.Do("tap list_message/holder/item_" + index, "wait 500", "tap menu_inbox/btn_claim", "wait 4000");
			run.Shows("Rewards");
			// Claiming the message credits the 10 guild currency.
			Assert.Equal(guildCurrency + 10, profile.GetCurrencyAmount("GuildCurrency"));

			run.Do("tap menu_rewards/btn_close", "wait 1000", "key back", "wait 1000", "tap btn_sendGift", "wait 500");
			// Sending a gift records the server's current date as the last gift day.
			Assert.Equal(profile.GetServerTime().Date, profile.LastSentGift);
		}

		[Fact]
		public void TheLeaderUpgradesTheGuildOnceMembersFilledItsBank()
		{
			using var run = StartHub();
			var id = CreateGuild(run, "Night Riders");
			// alone in the guild: no one to gift
			run.Do("wait 1000", "tap list_tabs/holder/item_1", "wait 500", "tap btn_sendGift");
			// A gift with no other member is refused with the all-alone alert.
			ShowsText("\"guild.send_gift_failed_all_alone\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 500", "tap list_tabs/holder/item_2", "wait 1000");
			// At level 1 the upgrade stat reads 2%.
			Assert.Contains("tf_statAmount visible (59, 21) \"2%\"", HubRun.Screen);
			run.Do("tap mc_guildUpgradeStats/btn_hint", "wait 1000");
			Assert.Contains("tf_title visible (632, 230) \"hints.guild_upgrade_title\"", run.Shows("Hints"));
			run.Do("tap menu_hints/btn_close", "wait 1000", "tap btn_upgrade", "wait 1000");
			// The bank is empty, and the upgrade costs 5000.
			Assert.Contains("tf_message visible (-169, 205) \"guild.upgrade_not_enough (5000)\"", run.Shows("NotEnoughCurrencyPopUp"));

			// another member puts 6000 into the bank and tells the wall
			var kai = OtherPlayer(run, "Kai");
			Joins(kai, id, 900);
			Task.Run(async () =>
			{
				var clan = await kai.GetService<ClanService>().GetClan(default, id, true);
				await clan.IncrementField("currency", 6000, default);
				await clan.SendNotification(default, ClanNotifictionType.ClanUserContribution, null, null);
			}).Wait();
			// The host's clan shows 6000 once the notification has been handled.
			Frames.RunUntil(() => run.World.Clan.GetUserComponent<GameClanComponent>().Clan.Currency == 6000, 10000);
			run.Do("tap mc_popUp/btn_close", "wait 500", "tap btn_upgrade", "wait 1000");
			// The upgrade is seen at the server as _level 2.
			Frames.RunUntil(() => { lock (run.Server) return (int?)run.Server.Clans[id]["_level"] == 2; }, 10000);
			lock (run.Server)
				Assert.Equal(1000, (int)run.Server.Clans[id]["currency"]);
			// At level 2 the stat reads 4%.
			ShowsText("tf_statAmount visible (59, 21) \"4%\"");
			// the data's last level: no next level nor its price, and the leader is not told he lacks the right
			Assert.Contains("tf_guildUpgradedStatsDesc visible (145, 300) \"guild.upgrade_max\"", HubRun.Screen);
			Assert.Contains("tf_cost visible (290.5, 64) \"0\"", HubRun.Screen);
			Assert.Contains("tf_accessLabel hidden", HubRun.Screen);
		}

		[Fact]
		public void TheRankingTabListsTheGuildRankingAndTheGuildsOwnRank()
		{
			using var run = StartHub();
			CreateGuild(run, "Night Riders");
			run.Do("wait 1000", "tap list_tabs/holder/item_3", "wait 1500");
			var screen = HubRun.Screen;
			// The ranking list shows the other guilds, and its header shows the player's own guild
			// name and alias.
			Assert.Contains("tf_userName visible (290, -19.5) \"Dragons\"", screen);
			Assert.Contains("tf_guildName visible (-150, -200) \"Night Riders\"", screen);
			Assert.Contains("tf_alias visible (-150, -365) \"NRD\"", screen);
		}
		[Fact]
		public void DecliningAPendingRequestAndCancellingASentOneEndThemAtTheServer()
		{
			// The flag is static and is reset in finally, so later tests in the collection do not
			// inherit it.
			DebugTweakers.EnableSocialSentRequests = true;
			try
			{
				using var run = StartHub();
				run.Do("tap btn_tab4");
				ShowsText("\"Chen\"");
				Frames.RunUntil(() => !HubRun.Screen.Contains("- RefreshFriends"), 10000);
				run.Do("tap list_tabs/holder/item_1", "wait 500");
				Assert.Contains("\"Dora\"", HubRun.Screen);
				// the confirmation offers its Yes only (no cancel button)
				run.Do("tap list_socialItems/holder/item_0/btn_remove", "wait 500", "tap ui_genericAlert/btn_confirm");
				Frames.RunUntil(() => { lock (run.Server) return (string)run.Server.Requests.Single(r => (string)r["id"] == "req-dora")["status"] == "rejected"; }, 10000);
				Frames.RunUntil(() => !HubRun.Screen.Contains("\"Dora\""), 10000);

				run.Do("wait 1000", "tap list_tabs/holder/item_2", "wait 500");
				Assert.Contains("\"Emil\"", HubRun.Screen);
				run.Do("tap list_socialItems/holder/item_0/btn_remove", "wait 500", "tap ui_genericAlert/btn_confirm");
				Frames.RunUntil(() => { lock (run.Server) return !run.Server.Requests.Any(r => (string)r["id"] == "req-emil"); }, 10000);
				Frames.RunUntil(() => !HubRun.Screen.Contains("\"Emil\""), 10000);
			}
			finally { DebugTweakers.EnableSocialSentRequests = false; }
		}

		[Fact]
		public void AGiftToAFriendGivesFriendPointsOncePerDay()
		{
			DebugTweakers.EnableSocialGifts = true;
			try
			{
				using var run = StartHub();
				var profile = run.World.GetProfile();
				int points = profile.GetCurrencyAmount("FriendPoints");
				run.Do("tap btn_tab4");
				ShowsText("\"Chen\"");
				run.Do("wait 1000");
				Frames.RunUntil(() => !HubRun.Screen.Contains("- RefreshFriends"), 10000);
				run.Do("tap list_socialItems/holder/item_0/btn_gift", "wait 500");
				// One gift grants 5 friend points.
				Assert.Equal(points + 5, profile.GetCurrencyAmount("FriendPoints"));
				run.Do("tap list_socialItems/holder/item_0/btn_gift", "wait 500");
				// A second gift on the same day grants nothing more.
				Assert.Equal(points + 5, profile.GetCurrencyAmount("FriendPoints"));
				// the gift button is greyed: the second tap asks nothing and shows no alert
				Assert.Contains("GenericAlert ui_genericAlert hidden", HubRun.Screen);
			}
			finally { DebugTweakers.EnableSocialGifts = false; }
		}
		[Fact]
		public void AFoundPlayersProfileSendsAFriendRequestToTheServer()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			Frames.RunUntil(() => !HubRun.Screen.Contains("- RefreshFriends"), 10000);
			run.Do("tap list_tabs/holder/item_2", "wait 500", "type tf_input Fay", "tap btn_search");
			ShowsText("\"Fay\"");
			run.Do("wait 1000", "tap list_socialItems/holder/item_0/mc_portrait");
			run.Shows("PlayerProfilePopUp");
			// A found player who is not a friend gets a friend button on the profile.
			Assert.Contains("SimpleButton btn_friend visible", HubRun.Screen);
			run.Do("tap btn_friend", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"menu.social_friend_request_sent_body\"");
			lock (run.Server)
				Assert.Contains(run.Server.Requests, r => (string)r["to"] == "player-fay" && (string)r["status"] == "pending");
		}

		[Fact]
		public void TheOwnProfileChangesTheRepresentativeChampion()
		{
			using var run = StartHub(ownGuild: true);
			var profile = run.World.GetProfile();
			run.Do("tap mc_avatar");
			run.Shows("PlayerProfilePopUp");
			// the representative, the player's guild and the arena defense team (two champions) of the data
			var screen = ShowsText("\"Ember Guard\"");
			// tf_debug shows the representative's hero id; the arena list must reach item_1, which
			// means two champions.
			Assert.Contains("tf_debug visible (10, 20) \"knight_fire\"", screen);
			Assert.Matches(@"list_arenaChampions visible[^\n]*\n(?:[^\n]*\n)*?\s*ChampionPortraitItem item_1 visible", screen);
			run.Do("tap btn_edit", "wait 500", "tap list_inventoryChampions/holder/item_2", "wait 300", "tap btn_select", "wait 500");
			Assert.Contains("tf_debug visible (10, 20) \"mage_water\"", HubRun.Screen);
			// Selecting inventory row 2 makes mage_water the representative in the profile.
			Assert.Equal("mage_water", profile.GetHeroRep().HeroID);
			// Exactly one hero stays flagged as the representative.
			Assert.Single(profile.Heroes, h => h.IsRep);

			// reopened, the profile shows the new representative
			run.Do("tap menu_playerProfile/btn_close", "wait 1000", "tap mc_avatar");
			Assert.Contains("tf_debug visible (10, 20) \"mage_water\"", ShowsText("\"Ember Guard\""));
		}
		[Fact]
		public void AKickedPlayerIsToldAndKeptOutOfGuildsForADay()
		{
			using var run = StartHub();
			var kai = OtherPlayer(run, "Kai");
			// Kai creates Red Hawks, and its id is kept for the kick below.
			var id = Task.Run(async () => (await kai.GetService<ClanService>().CreateClan(default, "Red Hawks")).Id).Result;
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Red Hawks\"");
			// Row item_2 of the join list is Red Hawks, and selecting it fills the info panel.
			run.Do("wait 1000", "tap list_guildItems/holder/item_2", "wait 1000");
			Assert.Contains("tf_guildName visible (10, 75) \"Red Hawks\"", HubRun.Screen);
			run.Do("tap mc_guildInfo/btn_join");
			ShowsText("\"guild.join_guild_confirmation\"");
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm");
			run.Shows("GuildInfo");

			// the leader kicks the player and tells the wall
			Task.Run(async () =>
			{
				var clan = await kai.GetService<ClanService>().GetClan(default, id, true);
				var me = clan.Members.Single(m => m.Name == "Aria");
				// The leader deletes the player from the clan, then tells the wall with a kick
				// notification naming the player.
				await clan.DeleteMember(me.FedId, default);
				await clan.SendNotification(default, ClanNotifictionType.KickMember, me, null);
			}).Wait();
			ShowsText("\"guild.got_kicked_desc\"");
			Assert.False(run.World.Clan.GetUserComponent<GameClanComponent>().HasClan);
			// The kick blocks joining for about a day: more than 23 hours past the server time.
			Assert.True(run.World.GetProfile().NextAvailableClanJoin > run.World.GetProfile().GetServerTime().AddHours(23));
		}

		[Fact]
		public void JoiningSoonAfterAKickIsRefused()
		{
			// A join block set 5 hours ahead makes the join attempt fail.
			using var run = StartHub(editProfile: p => p["NextAvailableClanJoin"] = System.DateTime.UtcNow.AddHours(5));
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_join");
			ShowsText("\"Sky Lancers\"");
			run.Do("wait 1000", "tap mc_guildInfo/btn_join");
			ShowsText("guild.recently_kicked_body");
			lock (run.Server)
				Assert.Equal(3, run.Server.Clans["clan1"]["members"].Count());
		}
	}
}
