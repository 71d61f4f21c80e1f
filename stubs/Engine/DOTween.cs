// Stand-in for DOTween: tweens move their value over their duration on the frame loop.
namespace DG.Tweening
{
	public static class DOTween
	{
		public static bool useSmoothDeltaTime;
	}
}
