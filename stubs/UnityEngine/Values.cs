// A plain stand-in for the Unity engine (not Unity itself): plain values, time, input, logging,
// quitting and scene loading, with only the members that the scripts in src/ use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // Kept as its Euler angles, which is enough to tell which way an object faces.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => Host.frameSeconds * timeScale;
    }

    public enum KeyCode { A, D, S, W }

    // A key that the host presses is down for one frame.
    public static class Input
    {
        internal static KeyCode? key;
        public static bool GetKeyDown(KeyCode code) => key == code;

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? (key == KeyCode.D ? 1 : key == KeyCode.A ? -1 : 0)
            : axisName == "Vertical" ? (key == KeyCode.W ? 1 : key == KeyCode.S ? -1 : 0)
            : 0;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (Host.scenes.ContainsKey(sceneName)) Host.pendingScene = sceneName;
            else Debug.LogError($"Scene '{sceneName}' is not registered");
        }
    }
}
