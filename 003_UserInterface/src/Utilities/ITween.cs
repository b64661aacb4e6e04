/*
 * Defines ScaleAxis, which selects X or Y scaling, and ITween, a contract for a tween acting on a
 * DisplayObject target. Update advances the tween. IsComplete, Repeat, TagNum and
 * CancellationToken carry its state, and Kill stops it.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	public enum ScaleAxis
	{
		ScaleX,
		ScaleY
	}

	public interface ITween
	{
		bool IsComplete { get; set; }

		int TagNum { get; set; }

		object CancellationToken { get; set; }

		int Repeat { get; set; }

		DisplayObject Target { get; set; }

		void Update();

		void Kill();
	}
}
