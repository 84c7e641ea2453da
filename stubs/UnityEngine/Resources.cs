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
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        // path has no extension: the file of that name is the asset. Missing: null.
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            if (file == null)
            {
                return null;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset(name, File.ReadAllBytes(file)) as T;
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
            return new Texture2D(name) as T;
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
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                componentTypes[name] = type;
            }
            return type;
        }
    }
}
