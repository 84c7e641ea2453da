// Stand-in for Unity's Resources: loads assets from the files under Application.dataPath/Resources. Text assets are
// read whole; textures are named placeholders; a GUISkin file lists its style names and a prefab file lists the
// type names of its components, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly (Type type, string[] extensions)[] kinds =
        {
            (typeof(Texture), new[] { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" }),
            (typeof(TextAsset), new[] { ".txt", ".bytes", ".json", ".xml", ".csv" }),
            (typeof(GUISkin), new[] { ".guiskin" }),
            (typeof(GameObject), new[] { ".prefab" }),
        };
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        // path has no extension; where several files match, the one whose extension fits T is taken. Missing: null.
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).ToArray();
            if (files.Length == 0)
            {
                return null;
            }
            string file = files.FirstOrDefault(f => kinds.Any(k => k.type.IsAssignableFrom(typeof(T)) && k.extensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
                ?? files[0];
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset(name, File.ReadAllBytes(file)) as T;
            }
            if (typeof(Texture).IsAssignableFrom(typeof(T)))
            {
                return new Texture2D(name) as T;
            }
            if (typeof(T) == typeof(GUISkin))
            {
                return new GUISkin(name, Lines(file)) as T;
            }
            if (typeof(T) == typeof(GameObject))
            {
                GameObject prefab = new GameObject(name, false);
                foreach (string typeName in Lines(file))
                {
                    prefab.AddComponent(ComponentType(typeName));
                }
                return prefab as T;
            }
            return null;
        }

        // Assets here hold no native memory; the object stays usable, as a reloadable asset does in Unity.
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        static string[] Lines(string file) => File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();

        // A component type by its name, from this assembly or any loaded assembly that uses it (the scripts).
        static Type ComponentType(string name)
        {
            if (!componentTypes.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    .SelectMany(a => a.GetTypes())
                    .First(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
                componentTypes[name] = type;
            }
            return type;
        }
    }
}
