using UnityEngine;

public abstract class ProgressBase<T> where T : ProgressBase<T>, new()
{
    private static T p_instance = null;

    private static string Key
    {
        get { return typeof(T).Name; }
    }

    public static T GetInstance()
    {
        if (p_instance == null)
        {
            string text = PlayerPrefs.GetString(Key, string.Empty);
            p_instance = string.IsNullOrEmpty(text) ? new T() : XML.Deserialize<T>(text);
            ProgressSaver.Create(Save);
        }
        return p_instance;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(Key, XML.Serialize(GetInstance()));
        PlayerPrefs.Save();
    }
}

public class ProgressSaver : MonoBehaviour
{
    private System.Action _save;

    public static void Create(System.Action save)
    {
        GameObject go = new GameObject("ProgressSaver");
        DontDestroyOnLoad(go);
        go.AddComponent<ProgressSaver>()._save = save;
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            _save();
    }

    void OnApplicationQuit()
    {
        _save();
    }
}
