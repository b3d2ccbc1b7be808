// Replacement for NGUI's AnimationOrTween namespace, written from its callers in src/: the play direction.
namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
}
