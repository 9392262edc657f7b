/*
 * Reports the scene as loaded once the match manager captured in Start exists and says its screen
 * is ready.
 */
namespace Midavel.Match
{
	public sealed class MatchManagerAwaiter : SceneLoadAwaiter
	{
		private MatchManager matchManager;

		private void Start() => matchManager = MatchManager.Instance;

		public override bool IsLoaded => matchManager != null && matchManager.isScreenReady;
		public override void OnSceneLoadComplete() { }
	}
}
