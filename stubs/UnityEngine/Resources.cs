// Stand-in for UnityEngine.Resources, TextAsset and Sprite: text from Resources/<path>.json beside the assemblies,
// prefabs that the host registered (else a blank placeholder prefab), blank sprites.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class Sprite : Object { }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            if (typeof(T) == typeof(GameObject))
                return (T)(Object)Engine.Prefab(path);
            if (typeof(T) == typeof(Sprite))
                return (T)(Object)new Sprite { name = path };
            return null;
        }
    }
}
