// Stand-in for 2D Toolkit's tk2dSprite: a sprite keeps its collection, sprite id and scale (no mesh is drawn).
using UnityEngine;
using tk2dRuntime;

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public Vector3 scale = Vector3.one;

    public void SetSprite(tk2dSpriteCollectionData collection, int id)
    {
        Collection = collection;
        spriteId = id;
    }

    public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        GameObject go = new GameObject("Sprite");
        go.AddComponent<MeshRenderer>();
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        sprite.SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(texture != null ? texture.name : string.Empty), 0);
        return go;
    }
}
