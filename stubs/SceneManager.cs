// Stand-in for Unity's scene management, so that the game's scripts run outside the engine: a load
// empties the scene at the end of the frame and gives the active scene the new name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
