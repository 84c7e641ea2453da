/*
 * Static helpers over zip packages read with the Ionic zip library: one extracts every entry under
 * a source folder, one extracts a single entry matched by exact name, and one empties a folder.
 * Each opens the archive in a using block, so the file is released when the method returns.
 */
using System.IO;
using Ionic.Zip;

public static class Archive
{
    public static bool Extract(string pkgFile, string sourceFolder, string destFolder)
    {
        using (ZipFile zip = ZipFile.Read(pkgFile))
        {
            zip.ExtractSelectedEntries("name = *.*", sourceFolder, destFolder);
        }
        return true;
    }
    public static bool ExtractFile(string pkgFile, string sourceFile, string destFolder)
    {
        using (ZipFile zip = ZipFile.Read(pkgFile))
        {
            Directory.CreateDirectory(destFolder);
            foreach (ZipEntry e in zip)
            {
                if (e.FileName == sourceFile)
                {
                    e.Extract(destFolder, ExtractExistingFileAction.OverwriteSilently);
                    return true;
                }
            }
        }
        return true;
    }
    public static void ClearFolder(string folder)
    {
        // Deletes recursively and then recreates the folder, so afterward it exists and is empty.
        Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
    }
}
