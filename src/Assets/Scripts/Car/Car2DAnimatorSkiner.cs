using System.Collections.Generic;
using UnityEngine;

public class Car2DAnimatorSkiner : MonoBehaviour
{
    private Dictionary<string, Transform> _layers = new Dictionary<string, Transform>();

    public void Init()
    {
        _layers.Clear();
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (!_layers.ContainsKey(t.name))
                _layers.Add(t.name, t);
        }
    }

    public void ChangeProgres(int level, string layer)
    {
        Transform skins;
        if (!_layers.TryGetValue(layer, out skins))
            return;

        for (int i = 0; i < skins.childCount; i++)
        {
            Transform skin = skins.GetChild(i);
            skin.gameObject.SetActive(skin.name == level.ToString());
        }
    }
}
