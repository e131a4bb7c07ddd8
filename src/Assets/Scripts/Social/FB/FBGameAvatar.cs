/*
 * Builds an in-world avatar from the FBPlayerAvatar prefab in Resources, out of two tk2d sprites
 * made at runtime from textures. The frame is drawn at the scale field, and the picture is scaled
 * against the frame so it comes out 90% of the frame's width. A null texture keeps the prefab's
 * tex_default.
 */
using UnityEngine;
using tk2dRuntime;

public class FBGameAvatar : MonoBehaviour
{
    public Texture2D tex_frame;
    public Texture2D tex_default;

    public float scale = 10;

    public static FBGameAvatar CreateAvatar(Texture2D texture)
    {
        GameObject go = Instantiate(Resources.Load("FBPlayerAvatar")) as GameObject;
        FBGameAvatar comp = go.GetComponent<FBGameAvatar>();
        if(texture != null)
        {
            comp.tex_default = texture;
        }
        comp.CreateFrameSprite();
        comp.CreateAvatarSprite();
        return comp;
    }

    tk2dSprite CreateAvatarSprite()
    {
        tk2dSpriteCollectionSize res = new tk2dSpriteCollectionSize();
        Rect rect = new Rect(0, 0, tex_default.width, tex_default.height);
        GameObject go = tk2dSprite.CreateFromTexture(tex_default, res, rect, Vector2.zero);
        go.name = name;
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        // Assigned in world space after parenting, so the child keeps this value minus the
        // parent's position as its offset when the parent is moved later.
        go.transform.position = new Vector3(0.5f, -0.25f, 0);
        tk2dSprite tkSprite = go.GetComponent<tk2dSprite>();
        tkSprite.GetComponent<Renderer>().sortingLayerName = "Decor_Far";
        tkSprite.GetComponent<Renderer>().sortingOrder = 1;

        //resize
        float global_scale = (tex_frame.width / (float)tex_default.width) * scale * 0.9f;
        tkSprite.scale = new Vector3(global_scale, global_scale, 1);
        return tkSprite;
    }

    tk2dSprite CreateFrameSprite()
    {
        tk2dSpriteCollectionSize res = new tk2dSpriteCollectionSize();
        Rect rect = new Rect(0, 0, tex_frame.width, tex_frame.height);
        GameObject go = tk2dSprite.CreateFromTexture(tex_frame, res, rect, Vector2.zero);
        go.name = name;
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        // The frame sits at the world origin when created; the parent is moved afterwards, and the
        // frame moves with it.
        go.transform.position = Vector2.zero;
        tk2dSprite tkSprite = go.GetComponent<tk2dSprite>();
        tkSprite.GetComponent<Renderer>().sortingLayerName = "Decor_Far";
        tkSprite.GetComponent<Renderer>().sortingOrder = 1;
        tkSprite.scale = new Vector3(scale, scale, 1);
        return tkSprite;
    }
}
