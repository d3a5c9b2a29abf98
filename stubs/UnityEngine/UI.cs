// A plain stand-in for the Unity engine's UI and scene loading, with only the members that src/
// calls and what the example needs to register its scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The builders of the scenes by name, which the host registers.
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static string current;

        // Removes the objects of the scene loaded before and builds the named one.
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.Clear();
            current = sceneName;
            builders[sceneName]();
        }
    }
}
