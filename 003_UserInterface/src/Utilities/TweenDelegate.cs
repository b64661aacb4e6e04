/*
 * A callback delegate that receives the tween and a caller-supplied parameter.
 */
namespace UserInterface.Utilities
{
	public delegate void TweenDelegate(ITween tween, object param);
}
