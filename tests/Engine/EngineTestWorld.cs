using System;
using System.Diagnostics;
using System.IO;
using Ixtarex.Engine;

namespace Tests.Engine
{
	/// <summary>Runs the application's frames in a test (the engine's worlds share GameApplication.Instance, so engine tests run one at a time).</summary>
	static class Frames
	{
		public static void RunUntil(Func<bool> done, int timeoutMs = 5000)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("condition not reached in time");
				GameApplication.Instance.RunFrame(TimeSpan.FromMilliseconds(16));
				System.Threading.Thread.Sleep(2);
			}
		}

		public static string TempDir()
		{
			var dir = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	[Xunit.CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection { }
}
