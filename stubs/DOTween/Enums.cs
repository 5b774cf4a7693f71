// Stand-in for DOTween's enums and callback delegates (DG.Tweening), which no registry serves.
namespace DG.Tweening
{
	/// <summary>
	/// The curve a tween follows from its start value to its end value. Unset takes the default
	/// curve, a quadratic slow-down.
	/// </summary>
	public enum Ease
	{
		Unset,
		Linear,
		InOutSine,
		OutCubic,
		OutCirc,
		OutBack,
		OutBounce,
	}

	/// <summary>
	/// How a looping tween goes round: Restart jumps back to the start, Yoyo runs back and forth.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T value);
}
