// Stand-in for the engine's scene manager: scenes by build index, loaded from the host's scene table.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingLoad = sceneBuildIndex;
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
