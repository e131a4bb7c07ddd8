using UnityEngine;

public static class Config
{
    public static T Load<T>(string name)
    {
        return XML.Deserialize<T>((Resources.Load(name) as TextAsset).text);
    }
}
