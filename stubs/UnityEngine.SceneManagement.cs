// Stand-in for Unity's UnityEngine.SceneManagement: loads a scene that the host registered with
// Engine.RegisterScene, at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
