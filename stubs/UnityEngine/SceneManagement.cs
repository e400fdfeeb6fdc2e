// Stand-in of the Unity engine, not the engine: the build's scene list and scene loading.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Stand-in only: the build's scenes, each an action that builds its objects.</summary>
        public static List<System.Action> scenes = new List<System.Action>();

        /// <summary>Destroys every object and builds the scene, at the end of the frame when called in one.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
