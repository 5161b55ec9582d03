// Stand-in for Unity's UnityEngine.SceneManagement: the one scene the game has.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
