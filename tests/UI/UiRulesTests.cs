using System;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Utilities;
using Xunit;

namespace Tests.UI
{
	public class TextUtilitiesTests
	{
		[Theory]
		[InlineData(12346, 4, 2, 1, "12.35K")]
		[InlineData(1500, 4, 2, 1, "1,500")]
		[InlineData(1500, 4, 2, 2, "1500")]
		[InlineData(2500000, 3, 1, 1, "2.5M")]
		[InlineData(-12000, 4, 0, 1, "-12K")]
		public void FormatNumberShortensOnlyPastMaxDigits(double value, int maxDigits, int decimals, int grouping, string expected)
		{
			Assert.Equal(expected, TextUtilities.FormatNumber(value, maxDigits, decimals, grouping));
		}

		[Fact]
		public void FormatTimeWritesAClockOrTheTwoLargestUnits()
		{
			double ms = TimeSpan.FromHours(26).Add(TimeSpan.FromSeconds(75)).TotalMilliseconds;
			Assert.Equal("1d 02:01:15", TextUtilities.FormatTime(ms, true));
			Assert.Equal("1d 2h", TextUtilities.FormatTime(ms));
			Assert.Equal("0s", TextUtilities.FormatTime(-5000));
			Assert.Equal("01:30", TextUtilities.FormatTimeWithDelemiter(TimeSpan.FromSeconds(90), ":", false, "D2"));
			Assert.Equal("00:01:30", TextUtilities.FormatTimeWithDelemiter(TimeSpan.FromSeconds(90), ":", true, "D2"));
		}
	}

	public class ReflectionUtilitiesTests
	{
		[Fact]
		public void ConstantsOfTheAskedTypeOnlyAreListed()
		{
			var redirections = ReflectionUtilities.GetConstantsValues<string>(typeof(LiveOpsRedirections));
			Assert.Contains(LiveOpsRedirections.IAP_PURCHASE, redirections);
			Assert.DoesNotContain(LiveOpsRedirections.SEPARATOR.ToString(), redirections);
		}

		[Fact]
		public void TextArgumentsAreConvertedToTheParameterTypes()
		{
			var method = ReflectionUtilities.GetMethodInfo("UserInterface.Utilities.TextUtilities", "FormatPercentage");
			Assert.Equal("12.5%", ReflectionUtilities.InvokeMethod(null, method, new[] { "0.125" }));
			Assert.Null(ReflectionUtilities.GetMethodInfo("UserInterface.Utilities.TextUtilities", "NoSuchCommand"));
		}
	}

	public class TextColorsTests
	{
		[Fact]
		public void DungeonColourFollowsTheElementInItsName()
		{
			Assert.Equal(TextColors.BossDungeonWater, TextColors.GetColorByDungeon("Bull_Water"));
			Assert.Equal(TextColors.GetColorByDungeonIndex(2), TextColors.GetColorByDungeon("FIRE"));
			Assert.Equal(TextColors.Neutral, TextColors.GetColorByDungeon("Spider"));
			Assert.Equal(0x99123456u, TextColors.AddAlphaToUint(0xAB123456, 0x99));
		}
	}

	[Collection("Engine")]
	public class SoundBridgeTests
	{
		[Fact]
		public void MusicStackResumesTheMusicBelowAStoppedOne()
		{
			using var ui = new UiTestRoot("RootPreLoading");
			var sound = ui.Root.GetBridge<SoundBridge>();

			sound.PlayMusic("m_mainmenu_hub");
			sound.PlayMusic("m_ui_gacha");
			sound.PlayMusic("m_mainmenu_hub");
			Assert.Equal(new[] { "m_ui_gacha", "m_mainmenu_hub" }, sound.MusicStack);

			sound.StopMusic("m_mainmenu_hub", true);
			Assert.Null(sound.CurrentMusic);
			sound.ResumeMusic(-1);
			Assert.Equal("m_ui_gacha", sound.CurrentMusic);

			sound.PushSnapshot("PAUSE_MENU");
			sound.PushSnapshot("REWARDS");
			sound.PopSnapshot("PAUSE_MENU");
			Assert.Equal(new[] { "REWARDS" }, sound.Snapshots);
		}
	}
}
