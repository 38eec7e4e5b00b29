// Stand-in for Unity's SceneManager: LoadScene destroys every object and calls the loader that the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static System.Action<int> loader;

        public static void RegisterSceneLoader(System.Action<int> sceneLoader)
        {
            loader = sceneLoader;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.DestroyScene();
            loader(sceneBuildIndex);
        }
    }
}
