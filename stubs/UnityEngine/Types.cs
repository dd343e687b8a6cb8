// Stand-in for the rest of the game engine's API (UnityEngine) that the scripts call: Application,
// Resources, Debug, Input, Time, Screen, textures and sprites, audio, CanvasGroup, WWW, the value
// types and the attributes. No device: no sound is played, textures are blank, Screen is 1280x720.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum KeyCode { Escape }

    public enum TextureFormat { RGB24 }

    public enum TextAnchor { MiddleCenter }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static string persistentDataPath { get; set; }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; }

        /// <summary>Only requests the load: it happens at the end of the frame.</summary>
        public static void LoadLevel(int index) => Engine.levelToLoad = index;

        public static void LoadLevel(string name)
        {
            int index = Engine.Scenes.FindIndex(scene => scene.name == name);
            if (index < 0)
                Debug.Log("Scene '" + name + "' is not in the build");
            else
                LoadLevel(index);
        }

        /// <summary>
        /// Only prints the URL; Unity's OpenURL hands it to the system browser or app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        /// <summary>
        /// Only sets a flag; Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() => Engine.HasQuit = true;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host's side: what Load returns under that path; a GameObject leaves the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject gameObject)
                Engine.Asset(gameObject);
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        /// <summary>
        /// Except for a prefab asked for a component, the type is ignored and whatever asset is
        /// stored is returned, while Unity returns only an object of that type.
        /// </summary>
        public static Object Load(string path, Type type) =>
            Load(path) is GameObject prefab && typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : Load(path);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>No renderer: nothing is read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Empty; Unity's Apply uploads the texture's changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Just sets the flag, which stays true until Stop; in Unity isPlaying turns false once the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class WaitForEndOfFrame { }

    /// <summary>An HTTP GET with .NET's HttpClient, done by the time the constructor returns.</summary>
    public class WWW
    {
        public readonly string url, text, error;
        readonly byte[] bytes;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                using (var client = new HttpClient())
                using (var answer = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    bytes = answer.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    text = Encoding.UTF8.GetString(bytes);
                    if (!answer.IsSuccessStatusCode)
                        error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>A blank texture of the PNG's size, as given in its header; 8x8 for other bytes.</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes != null && bytes.Length >= 24 && Encoding.ASCII.GetString(bytes, 1, 3) == "PNG";
                var size = png ? (BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))) : (8, 8);
                return new Texture2D(size.Item1, size.Item2) { name = url };
            }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectOffset
    {
        public int left, right;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
