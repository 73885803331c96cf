// Stand-in for the Unity engine: Resources.Load from the Resources/ folder, and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite reports a fixed 100 by 100 pixel rect here, whatever file it came from; in
        /// Unity the rect is the sprite's real area on its texture.
        /// </summary>
        public Rect rect => new Rect(0, 0, 100, 100);
        // The placeholder art is one unit square (100 pixels per unit).
        internal Vector2 unitSize => rect.size / 100;
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] data) { text = Encoding.UTF8.GetString(data); }
        public string text { get; }
        public override string ToString() => text;
    }

    public class AudioClip : Object { }

    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly string[] extensions = { ".prefab", ".txt", ".png", ".ogg", ".controller" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            foreach (string ext in extensions)
            {
                Object asset = LoadFile(path, ext);
                if (asset == null)
                {
                    continue;
                }
                if (type.IsInstanceOfType(asset))
                {
                    return asset;
                }
                if (asset is GameObject go)
                {
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        Component c = go.GetComponent(type);
                        if (c != null)
                        {
                            return c;
                        }
                    }
                    else if (type == typeof(Sprite))
                    {
                        // Asking for a Sprite where only a prefab exists gives the prefab's
                        // SpriteRenderer sprite here; Unity returns null when the asset is not of
                        // the asked type.
                        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                        if (sr != null && sr.sprite != null)
                        {
                            return sr.sprite;
                        }
                    }
                }
            }
            return null;
        }

        static Object LoadFile(string path, string ext)
        {
            string key = path + ext;
            if (cache.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(Engine.ResourcesPath, key);
            if (!File.Exists(file))
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (ext)
            {
                case ".prefab":
                    asset = Prefab.Build(File.ReadAllText(file));
                    break;
                case ".txt":
                    asset = new TextAsset(File.ReadAllBytes(file));
                    break;
                case ".png":
                    asset = new Sprite();
                    break;
                case ".controller":
                    asset = new RuntimeAnimatorController();
                    break;
                default:
                    asset = new AudioClip();
                    break;
            }
            if (!(asset is GameObject))
            {
                asset.name = name;
            }
            cache[key] = asset;
            return asset;
        }
    }
}
