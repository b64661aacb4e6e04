/*
 * Exercises the localization component against language tables and a storage file written to a
 * fresh temporary directory. NewWorld seeds the stored and forced language and writes English and
 * French menu tables. It then starts a client world with a formatter, a synchronization scene
 * component and the localization component. Each test checks either how the stored tag resolves at
 * start or how SetLanguageAsync changes, saves, reports and formats the language. What was saved
 * is read back through a new LocalStorage on the same file.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	[Collection("Engine")]
	public class LocalizationComponentTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own directory and
		/// no storage or tables carry over between tests.
		/// </summary>
		readonly string dir = Frames.TempDir();

		World NewWorld(string storedLanguage, string forcedLanguage = null, params string[] supported)
		{
			new GameApplication();
			var storagePath = Path.Combine(dir, "storage.json");
			var storage = new LocalStorage(storagePath);
			if (storedLanguage != null) storage.Set("language", storedLanguage);
			if (forcedLanguage != null) storage.Set("forcedLanguage", forcedLanguage);
			// The storage is saved before the world is built, because the world reads it through a
			// second LocalStorage on the same path.
			storage.Save();

			Directory.CreateDirectory(Path.Combine(dir, "en"));
			Directory.CreateDirectory(Path.Combine(dir, "fr"));
			File.WriteAllText(Path.Combine(dir, "en", "menu.json"), "{\"menu.hello\": \"Hello {name}\"}");
			File.WriteAllText(Path.Combine(dir, "fr", "menu.json"), "{\"menu.hello\": \"Bonjour {name}\"}");

			var world = new World { IsServer = false, LocalStorage = new LocalStorage(storagePath) };
			var formatter = world.AddGlobalComponent<LocalizationFormatterComponent>();
			formatter.TablesDirectory = dir;
			// With no supported languages given, the formatter keeps whatever list it starts with.
			// The fallback tests pass only en and fr to make pt-BR and th unsupported.
			if (supported.Length > 0) formatter.SupportedLanguages = new List<string>(supported);
			world.AddSceneComponent<SynchronizationComponent>();
			world.AddGlobalComponent<LocalizationComponent>();
			world.Start();
			return world;
		}

		[Fact]
		public void SetLanguageChangesPersistsReportsAndFormats()
		{
			var world = NewWorld("en-US");
			var localization = world.Localization;
			Culture? from = null;
			Culture to = default;
			localization.LanguageChanged += (f, t) => { from = f; to = t; };

			// Result blocks without running any frame, so the test relies on SetLanguageAsync
			// completing on its own.
			var result = localization.SetLanguageAsync(LanguageInfo.French, CancellationToken.None).Result;

			Assert.Equal(SetLanguageResult.Success, result);
			// The previous culture comes from the stored en-US, whose language code is en.
			Assert.Equal("en", from?.Language.LanguageCode);
			Assert.Equal(LanguageInfo.French, to.Language);
			Assert.Equal("fr", new LocalStorage(Path.Combine(dir, "storage.json")).Get<string>("language"));
			// The formatter now reads the fr table, and the {name} placeholder is filled from the
			// argument dictionary.
			Assert.Equal("Bonjour Ana", localization.FormatString(new LocId("menu.hello"), new Dictionary<string, object> { ["name"] = "Ana" }));
		}

		[Fact]
		public void SettingTheSameLanguageChangesNothing()
		{
			var localization = NewWorld("fr-FR").Localization;
			bool raised = false;
			localization.LanguageChanged += (f, t) => raised = true;

			// The stored fr-FR already resolves to French, so asking for French again gives
			// SameLanguage and the handler is never called.
			Assert.Equal(SetLanguageResult.SameLanguage, localization.SetLanguageAsync(LanguageInfo.French, CancellationToken.None).Result);
			Assert.False(raised);
		}

		[Fact]
		public void UnsupportedStoredLanguageFallsBackAndAsksWithoutSaving()
		{
			// Only en and fr are supported here, so the stored pt-BR cannot be used. Falling back
			// must not overwrite what the player stored.
			var world = NewWorld("pt-BR", null, "en", "fr");

			Assert.True(world.Localization.LanguagePromptNeeded);
			Assert.Equal(LanguageInfo.English, world.Localization.Language);
			Assert.Equal("pt-BR", new LocalStorage(Path.Combine(dir, "storage.json")).Get<string>("language"));
		}

		[Fact]
		public void ForcedLanguageIsKeptEvenWhenUnsupported()
		{
			// The forced th wins over the supported list, so Thai is used and no prompt is asked
			// for, even though th is neither en nor fr.
			var world = NewWorld("th-TH", "th", "en", "fr");

			Assert.False(world.Localization.LanguagePromptNeeded);
			Assert.Equal(LanguageInfo.Thai, world.Localization.Language);
		}

		[Fact]
		public void TraditionalChineseTagReadsAsZt()
		{
			// A tag with both script and region subtags must still map to
			// LanguageInfo.ChineseTraditionalCantonese.
			var world = NewWorld("zh-Hant-TW");

			Assert.Equal(LanguageInfo.ChineseTraditionalCantonese, world.Localization.Language);
		}
	}
}
