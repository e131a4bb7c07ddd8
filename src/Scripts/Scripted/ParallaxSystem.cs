using System.Collections.Generic;
using UnityEngine;

// background layers that follow the camera, the far ones faster than the near ones
public class ParallaxSystem : MonoBehaviour
{
    public float[] Factors = { 0.9f, 0.7f, 0.5f };

    Transform cameraTransform;
    float cameraStartX;
    List<Transform> layers = new List<Transform>();

    public static void Create(Transform cameraTransform)
    {
        ParallaxSystem system = new GameObject("ParallaxSystem").AddComponent<ParallaxSystem>();
        system.cameraTransform = cameraTransform;
        system.cameraStartX = cameraTransform.position.x;
        for (int i = 0; i < system.Factors.Length; i++)
        {
            GameObject layer = new GameObject("Layer_" + i);
            layer.AddComponent<SpriteRenderer>();
            layer.transform.parent = system.transform;
            layer.transform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y);
            system.layers.Add(layer.transform);
        }
    }

    void LateUpdate()
    {
        float dx = cameraTransform.position.x - cameraStartX;
        for (int i = 0; i < layers.Count; i++)
            layers[i].position = new Vector3(cameraStartX + dx * Factors[i], layers[i].position.y);
    }
}
