/*
 * Holds one armor region of a model: an identifier from a fixed list, a non-negative thickness and
 * a triangle mesh given as vertex and index arrays. Instances come only from Create, which checks
 * every input, or from the two byte readers, which rebuild the layout ToByteArray writes:
 * identifier byte, thickness, vertex count, index count, vertices, indices. Instantiate turns a
 * group into a tagged scene object whose MeshCollider and ArmorGroupData are what Armor.Create
 * reads when a ray hits it.
 */
using UnityEngine;

public class ArmorGroup
{
    /// <summary>
    /// Order matters: an identifier's index here is its serialized byte, so armor is 0 and
    /// surveyingDevice is 4, and reordering would change how existing bytes are read.
    /// </summary>
    public static readonly string[] validIdentifier = new string[] { id_armor, id_gun, id_spaced, id_track, id_surveying };
    public const string id_armor = "armor";
    public const string id_gun = "gun";
    public const string id_spaced = "spaced";
    public const string id_track = "track";
    public const string id_surveying = "surveyingDevice";

    private string identifier_;
    private float thickness_;
    private Vector3[] vertex;
    private int[] triangle;

    /// <summary>
    /// Private so that groups are built only through Create or the byte readers.
    /// </summary>
    private ArmorGroup()
    {}
    public string identifier
    {
        get { return identifier_; }
    }
    public float thickness
    {
        get { return thickness_; }
        // Negative values are raised to 0.
        set { thickness_ = Mathf.Clamp(value, 0.0f, float.MaxValue); }
    }
    public int triangleIndicesCount
    {
        get { return triangle == null ? 0 : triangle.Length; }
    }
    public int trianglesCount
    {
        // Index count divided by 3; 0 when no index array is set.
        get { return triangle == null ? 0 : triangle.Length / 3; }
    }
    public static ArmorGroup Create(string identifier, float thickness, Vector3[] vertices, int[] triangles)
    {
        // check parameter(s).
        if (!IsIdentifierValid(identifier))
        {
            DevDebug.Log("ERROR: Invalid identifier.");
            return null;
        }
        // NaN fails the >= 0 test as well, so it is rejected here.
        if (!IsThicknessValid(thickness))
        {
            DevDebug.Log("ERROR: Invalid thickness.");
            return null;
        }
        if (!AreVerticesAndTrianglesValid(vertices, triangles))
        {
            DevDebug.Log("ERROR: Invalid vertices array and/or triangles array.");
            return null;
        }

        // instantiate object.
        ArmorGroup obj = new ArmorGroup();
        if (obj == null)
        {
            DevDebug.Log("ERROR: Out of memory.");
            return null;
        }

        // assign each member.
        obj.identifier_ = identifier;
        obj.thickness_ = thickness;
        // The arrays are stored as given, not copied, so later changes by the caller show up in
        // the group.
        obj.vertex = vertices;
        obj.triangle = triangles;

        return obj;
    }
    public GameObject Instantiate(Color32 color, Transform parent, Vector3 offset)
    {
        // load prefab.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/DefaultArmorGroup");
        if (prefab == null)
        {
            DevDebug.Log("ERROR: Failed to load prefab.");
            return null;
        }

        // instantiate prefab.
        GameObject obj = GameObject.Instantiate(prefab, offset, Quaternion.identity);
        if (obj == null)
        {
            DevDebug.Log("ERROR: Failed to instantiate prefab.");
            return null;
        }
        obj.name = identifier_;
        // The tag becomes the identifier, which Armor.Create reads as the armor kind; Unity throws
        // if the tag is not defined in the project.
        obj.tag = identifier_;

        // generate mesh.
        Mesh mesh = GenerateMesh(color);
        if (mesh == null)
        {
            DevDebug.Log("ERROR: Failed to generate mesh.");
            GameObject.Destroy(obj);
            return null;
        }

        // assign mesh to filter.
        MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            DevDebug.Log("ERROR: Game object has no 'MeshFilter' component.");
            GameObject.Destroy(obj);
            return null;
        }
        meshFilter.mesh = mesh;

        // assign material to renderer.
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            DevDebug.Log("ERROR: Game object has no 'MeshRenderer' component.");
            GameObject.Destroy(obj);
            return null;
        }
        if (Main.shader == null)
        {
            DevDebug.Log("ERROR: Shader 'Main.shader' is null.");
            GameObject.Destroy(obj);
            return null;
        }
        // Color is applied through a new material for each object, not through the mesh.
        Material mat = new Material(Main.shader);
        if (mat == null)
        {
            DevDebug.Log("ERROR: Failed to create material.");
            return null;
        }
        mat.color = color;
        meshRenderer.material = mat;

        // assign mesh to collider.
        MeshCollider meshCollider = obj.GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            DevDebug.Log("ERROR: Game object has no 'MeshCollider' component.");
            GameObject.Destroy(obj);
            return null;
        }
        // The same mesh drives both rendering and ray hits, so the calculator hits exactly what is
        // drawn.
        meshCollider.sharedMesh = mesh;

        // add armor group data to object.
        ArmorGroupData groupData = obj.GetComponent<ArmorGroupData>();
        if (groupData == null)
        {
            DevDebug.Log("ERROR: Game object has no 'ArmorGroupData' component.");
            GameObject.Destroy(obj);
            return null;
        }
        // Thickness is copied onto the component; later changes to this group do not reach the
        // spawned object.
        groupData.thickness = thickness_;  // assign thickness

        // set parent
        obj.transform.parent = parent;

        return obj;
    }
    public static bool IsThicknessValid(float thickness)
    {
        return (thickness >= 0);
    }
    public static bool IsIdentifierValid(string identifier)
    {
        return (ArrayHelper.Contains(validIdentifier, identifier));
    }
    public static bool AreVerticesAndTrianglesValid(Vector3[] vertices, int[] triangles)
    {
        // check argument(s).
        if (vertices == null || triangles == null || triangles.Length % 3 != 0)
            return false;
        for (int i = 0; i < triangles.Length; ++i)
        {
            if (triangles[i] < 0 || triangles[i] >= vertices.Length)
                return false;
        }
        return true;
    }
    private bool IdentifierToByte(ref byte b)
    {
        if (identifier_ == null)
            return false;
        int index = System.Array.IndexOf(validIdentifier, identifier_);
        // Array.IndexOf reports "not found" as the lower bound minus one, which is -1 for this
        // zero-based array.
        if (index == validIdentifier.GetLowerBound(0) - 1)
            return false;
        b = (byte)index;
        return true;
    }
    private static string ByteToIdentifier(byte b)
    {
        int index = b;
        // Bytes 5 and up name no identifier and give null.
        if (index >= validIdentifier.Length)
            return null;
        return validIdentifier[index];
    }
    public byte[] ToByteArray()
    {
        // generate byte array container
        ByteContainer container = ByteContainer.Create();
        if (container == null)
            return null;

        // push back bytes
        // identifier
        byte ID = 0;
        // An identifier missing from the list stops the write with null.
        if (IdentifierToByte(ref ID) == false)
            return null;
        container.Push(ID);
        // thickness
        container.Push(ExtensionMethods.ToByteArray(thickness_));  // push
        // vertices array size
        container.Push(ExtensionMethods.ToByteArray(vertex.Length));  // push
        // triangles array size
        container.Push(ExtensionMethods.ToByteArray(triangle.Length));  // push
        // vertices array
        container.Push(ExtensionMethods.ToByteArray(vertex));  // push
        // triangles array
        container.Push(ExtensionMethods.ToByteArray(triangle));  // push

        return container.GetBytes();
    }
    public static ArmorGroup FromByteArrayReader(ref ByteArrayReader reader)
    {
        // Fields must be read in the same order ToByteArray wrote them.
        if (!reader.IsValid)
            return null;
        ArmorGroup group = new ArmorGroup();
        group.identifier_ = ByteToIdentifier(reader.ReadByte());
        if (group.identifier_ == null)
        {
            DevDebug.Log("ERROR: Invalid armor group identifier.");
            return null;
        }
        group.thickness_ = reader.ReadFloat();
        int vertArraySize = reader.ReadInt();
        int triArraySize = reader.ReadInt();
        // Negative counts from corrupt data are refused before any array is read.
        if (vertArraySize < 0 || triArraySize < 0)
        {
            DevDebug.Log("ERROR: Invalid armor group array size.");
            return null;
        }
        group.vertex = reader.ReadVector3Array(vertArraySize);
        group.triangle = reader.ReadIntArray(triArraySize);
        // Index range is checked only after reading, against the decoded vertices.
        if (!AreVerticesAndTrianglesValid(group.vertex, group.triangle))
        {
            DevDebug.Log("ERROR: Invalid vertices array and/or triangles array.");
            return null;
        }
        return group;
    }
    public static ArmorGroup FromByteArray(byte[] b)
    {
        // instantiate object
        ArmorGroup obj = new ArmorGroup();
        if (obj == null)
            return null;
        // split array
        const int size_0 = sizeof(byte);
        const int size_1 = sizeof(float);
        const int size_2 = sizeof(int);
        const int size_3 = sizeof(int);
        byte[][] header = ArrayHelper.Split(0x00, b, size_0, size_1, size_2, size_3);
        if (header == null)
            return null;
        // check identifier
        obj.identifier_ = ByteToIdentifier(header[0][0]);
        if (obj.identifier_ == null)
            return null;
        // assign thickness
        obj.thickness_ = System.BitConverter.ToSingle(header[1], 0x00);
        // get sizes block
        int vertSize = System.BitConverter.ToInt32(header[2], 0x00);
        int triangleSize = System.BitConverter.ToInt32(header[3], 0x00);
        // split array
        const int size_4 = sizeof(float) * 3;
        const int size_5 = sizeof(int);
        int offset = size_0 + size_1 + size_2 + size_3;
        if (vertSize < 0 || triangleSize < 0)
            return null;
        // Computed in long so that huge counts from bad data cannot overflow int: 200,000,000
        // vertices need 2.4 billion bytes, above int.MaxValue. Example: 8 vertices and 36 indices
        // need 96 + 144 bytes after the 13-byte header, 253 in all.
        long requiredSize = (long)size_4 * vertSize + (long)size_5 * triangleSize;
        if (requiredSize > (long)b.Length - offset)
            return null;
        // Passing the size check above keeps these int products in range.
        byte[][] body = ArrayHelper.Split(offset, b, size_4 * vertSize, size_5 * triangleSize);
        if (body == null)
            return null;
        obj.vertex = body[0].ToVector3Array();
        obj.triangle = body[1].ToIntArray();
        // check vert & tri array
        if (obj.vertex == null || obj.triangle == null)
            return null;
        if (!AreVerticesAndTrianglesValid(obj.vertex, obj.triangle))
            return null;
        return obj;
    }
    private Mesh GenerateMesh(Color32 color)
    {
        if (vertex == null || triangle == null)
            return null;
        
        Mesh mesh = new Mesh();
        if (mesh == null)
            return null;
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // mesh's current vertices.
        mesh.vertices = vertex;
        mesh.triangles = triangle;
        // Normals are computed from the triangles, since none are stored.
        mesh.RecalculateNormals();
        return mesh;
    }
}
