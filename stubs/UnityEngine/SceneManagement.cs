// Stand-in for Unity's UnityEngine.SceneManagement (Unity is a host program that is not rebuilt
// here): a load takes effect at the end of the current frame.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		public static void LoadSceneAsync(string sceneName) => Engine.pendingScene = sceneName;
	}
}
