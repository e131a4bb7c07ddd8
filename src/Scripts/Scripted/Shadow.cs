using UnityEngine;

// lays a shadow from ShadowPool on the ground under the object
public class Shadow : MonoBehaviour
{
    public float MaxDistance = 30f;

    GameObject shadow;
    bool hidden;

    public void ForceHideShadow()
    {
        hidden = true;
        if (shadow != null)
            shadow.SetActive(false);
    }

    public void ForceShowShadow()
    {
        hidden = false;
    }

    void LateUpdate()
    {
        if (hidden)
            return;
        if (shadow == null)
            shadow = ShadowPool.Take();
        if (shadow == null)
            return;

        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, MaxDistance, 1 << LayerMask.NameToLayer("Ground"));
        shadow.SetActive(hit.collider != null);
        if (hit.collider != null)
            shadow.transform.position = hit.point;
    }

    void OnDisable()
    {
        if (shadow != null)
            ShadowPool.Put(shadow);
        shadow = null;
    }
}
