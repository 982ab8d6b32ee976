// Stand-in for the Unity engine (Unity is not to be had here): the static services that src/ calls; the
// example host reads the requests they leave and sets the mouse state of each frame.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return $"RGBA({r}, {g}, {b}, {a})";
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        static string setDataPath;
        public static int targetFrameRate;
        /// <summary>
        /// Host hook: set by Quit.
        /// </summary>
        public static bool quitRequested;

        /// <summary>
        /// The folder Assets under the current directory unless set.
        /// </summary>
        public static string dataPath
        {
            get => setDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            set => setDataPath = value;
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Host hook: whether the left button went down in this frame.
        /// </summary>
        public static bool leftButtonDown;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && leftButtonDown;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>
        /// Host hook: the scene that LoadScene asked for, loaded by the host at the frame's end.
        /// </summary>
        public static string requestedScene;

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            requestedScene = sceneName;
        }
    }
}
