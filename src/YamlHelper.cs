/*
 * Returns a file's whole contents as one string and disposes the reader; no YAML parsing happens
 * here.
 */
using System.IO;

public static class YamlHelper
{
    public static string Read(string path)
    {
        using (StreamReader reader = new StreamReader(path))
        {
            return reader.ReadToEnd();
        }
    }    
}
