using System.IO;
using System.Xml.Serialization;

public static class XML
{
    public static T Deserialize<T>(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(text))
            return (T)serializer.Deserialize(reader);
    }

    public static string Serialize<T>(T value)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, value);
            return writer.ToString();
        }
    }
}
