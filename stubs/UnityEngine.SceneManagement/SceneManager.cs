// Stand-in for Unity's UnityEngine.SceneManagement: the one scene the game has.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return "Main"; } }
        public int buildIndex { get { return 0; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
