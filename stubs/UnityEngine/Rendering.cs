// Stand-in for Unity's meshes, renderers, colliders, materials, shaders, textures, text assets, GUITexture,
// Camera and Physics. Nothing is drawn: renderers only keep their state; ray casts hit mesh collider triangles.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        // Vertex normals only shade what is drawn, and nothing is drawn here, so none are kept.
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        // The shader only says how to draw, and nothing is drawn here, so it isn't kept.
        public Material(Shader shader)
        {
        }
    }

    public class Shader : Object
    {
        // The shader whose source under Application.dataPath declares Shader "<name>"; null when none does.
        public static Shader Find(string name)
        {
            Regex declaration = new Regex("\\bShader\\s*\"" + Regex.Escape(name) + "\"");
            bool found = Directory.EnumerateFiles(Application.dataPath, "*.shader", SearchOption.AllDirectories)
                .Any(f => declaration.IsMatch(File.ReadAllText(f)));
            return found ? new Shader { name = name } : null;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D("white");
        public static Texture2D blackTexture { get; } = new Texture2D("black");

        internal Texture2D(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
        }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
    }

    // A perspective camera: vertical field of view 60 degrees, near plane 0.3, aspect of the screen.
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.scene.Where(g => g.Live && g.tag == "MainCamera")
            .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

        // position counts in pixels from the bottom-left; the ray starts on the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float half = 0.3f * (float)Math.Tan(Math.PI / 6);
            Vector3 local = new Vector3((position.x / w * 2f - 1f) * half * w / h, (position.y / h * 2f - 1f) * half, 0.3f);
            Vector3 offset = transform.rotation * local;
            return new Ray(transform.position + offset, offset.normalized);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public static class Physics
    {
        // Nearest front-face hit (Möller–Trumbore) on the enabled mesh colliders of active objects. A front face's
        // corners run clockwise seen from the ray, so its normal Cross(b - a, c - a) points back along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            Vector3 dir = ray.direction;
            foreach (GameObject g in GameObject.scene.Where(g => g.Live))
            {
                Vector3 pos = g.transform.position;
                Quaternion rot = g.transform.rotation;
                foreach (MeshCollider c in g.GetComponents<MeshCollider>().Where(c => c.enabled && c.sharedMesh != null))
                {
                    Vector3[] v = c.sharedMesh.vertices;
                    int[] t = c.sharedMesh.triangles;
                    for (int i = 0; i + 2 < t.Length; i += 3)
                    {
                        Vector3 a = pos + rot * v[t[i]];
                        Vector3 e1 = pos + rot * v[t[i + 1]] - a, e2 = pos + rot * v[t[i + 2]] - a;
                        Vector3 p = Vector3.Cross(dir, e2);
                        float det = Vector3.Dot(e1, p);
                        if (det <= 0f)
                        {
                            continue;
                        }
                        Vector3 s = ray.origin - a;
                        float u = Vector3.Dot(s, p) / det;
                        Vector3 q = Vector3.Cross(s, e1);
                        float w = Vector3.Dot(dir, q) / det;
                        float d = Vector3.Dot(e2, q) / det;
                        if (u < 0f || u > 1f || w < 0f || u + w > 1f || d <= 0f || d >= best)
                        {
                            continue;
                        }
                        best = d;
                        hitInfo = new RaycastHit { point = ray.origin + dir * d, normal = Vector3.Cross(e1, e2).normalized, collider = c };
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }
}
