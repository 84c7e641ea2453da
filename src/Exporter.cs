using System;
using System.Xml;

public static class Exporter
{
    /// <summary>
    /// The vehicle definitions file as an XmlDocument; null where it can't be loaded.
    /// </summary>
    public static XmlDocument GetVehicleDefsXml(string path)
    {
        XmlDocument xml = new XmlDocument();
        try
        {
            xml.Load(path);
        }
        catch (Exception e)
        {
            DevDebug.Log("ERROR: " + e.Message);
            return null;
        }

        return xml;
    }
}
