using System;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Tests.Jobs.Hub;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs.Social
{
	[Collection("Engine")]
	public sealed class Probe
	{
		readonly ITestOutputHelper log;
		public Probe(ITestOutputHelper log) { this.log = log; }

		[Fact]
		public void Look()
		{
			var seen = new System.Collections.Concurrent.ConcurrentQueue<string>();
			EventHandler<System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs> h = (s, e) => { if (e.Exception is InvalidCastException) seen.Enqueue(e.Exception.ToString() + "\n" + Environment.StackTrace); };
			AppDomain.CurrentDomain.FirstChanceException += h;
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1500", "tap btn_create", "wait 1500");
			log.WriteLine("me " + run.World.GetProfile().FedId);
			AppDomain.CurrentDomain.FirstChanceException -= h;
			foreach (var s in seen.Take(2)) log.WriteLine(s);
			log.WriteLine(HubRun.Screen);
		}
	}
}
