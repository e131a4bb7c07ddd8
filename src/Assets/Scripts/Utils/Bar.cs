using UnityEngine;

// a small bar over a car, player or enemy: follows MovePoint at Distance and shows Value (0..1) by the Fill's width
public class Bar : MonoBehaviour
{
    public SpriteRenderer Fill;

    [HideInInspector]
    public Color _Color = Color.white;
    [HideInInspector]
    public Transform MovePoint;
    [HideInInspector]
    public Vector2 Distance;

    private float value = 1;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            Fill.transform.localScale = new Vector3(this.value, 1, 1);
        }
    }

    public void LateUpdate()
    {
        Fill.color = _Color;
        if (MovePoint != null)
            transform.position = MovePoint.position + (Vector3)Distance;
    }
}
