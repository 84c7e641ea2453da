using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Lists folders and files under Resources. Unity can't list Resources while the app runs, so the
/// answers come from the TextAsset "ResourceIndex", one resource file path a line, relative to
/// Resources, e.g. "ArmorModels/USSR/HT/VIII/IS-3/stock.bytes".
/// </summary>
public static class ExtResources
{
    private static readonly string[] index;

    static ExtResources()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("ResourceIndex");
        if (textAsset == null)
        {
            DevDebug.Log("ERROR: Failed to load text asset 'ResourceIndex'.");
            index = new string[0];
            return;
        }

        index = textAsset.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The folders directly under the folder the parts name, in index order.
    /// </summary>
    public static ListWrapper<FolderNode> GetFolderNodes(params string[] path)
    {
        List<FolderNode> list = new List<FolderNode>();

        foreach (string rest in Below(path))
        {
            int slash = rest.IndexOf('/');
            if (slash == -1 || list.Exists(node => node.Name == rest.Substring(0, slash)))
                continue;

            list.Add(new FolderNode(rest.Substring(0, slash)));
        }

        return new ListWrapper<FolderNode>(list);
    }

    /// <summary>
    /// The files directly in the folder the parts name, by name without extension.
    /// </summary>
    public static ListWrapper<FileDesc> GetFileDescs(params string[] path)
    {
        List<FileDesc> list = new List<FileDesc>();

        foreach (string rest in Below(path))
        {
            if (rest.IndexOf('/') == -1)
                list.Add(new FileDesc(Path.GetFileNameWithoutExtension(rest)));
        }

        return new ListWrapper<FileDesc>(list);
    }

    /// <summary>
    /// The index entries under the folder, each without the folder's path.
    /// </summary>
    private static List<string> Below(string[] path)
    {
        List<string> result = new List<string>();
        if (path == null || ArrayHelper.Contains(path, null))
            return result;

        string folder = string.Join("/", path) + "/";
        foreach (string line in index)
        {
            if (line.StartsWith(folder, System.StringComparison.Ordinal))
                result.Add(line.Substring(folder.Length));
        }

        return result;
    }
}

public class ListWrapper<T>
{
    private readonly List<T> list;

    public ListWrapper(List<T> list)
    {
        this.list = list;
    }

    /// <summary>
    /// False where there is nothing to list.
    /// </summary>
    public bool IsValid { get { return list.Count > 0; } }

    public int Count { get { return list.Count; } }

    public List<T>.Enumerator GetEnumerator()
    {
        return list.GetEnumerator();
    }
}

public class FolderNode
{
    public string Name;

    public FolderNode(string name)
    {
        Name = name;
    }
}

public class FileDesc
{
    public string Name;

    public FileDesc(string name)
    {
        Name = name;
    }
}
