// Stand-in for the EasyHill2D terrain node: a ground curve whose edge collider follows the cubic Bezier
// from (0,0) through p1 and p2 to p3 (no mesh is drawn).
using UnityEngine;

public class EasyHill2DNode : MonoBehaviour
{
    public Vector2 p1, p2, p3;
    public int elementNumber = 3;
    public float segmentHeight = -80;

    const int Segments = 20;

    public void calculateMesh()
    {
        EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
        if (edge == null)
            return;

        Vector2[] points = new Vector2[Segments + 1];
        for (int i = 0; i <= Segments; i++)
        {
            float t = (float)i / Segments;
            float u = 1 - t;
            points[i] = 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
        }
        edge.points = points;
    }

    // the child nodes (the ground's top layer) take this node's curve
    public void SnapChildren()
    {
        foreach (EasyHill2DNode node in GetComponentsInChildren<EasyHill2DNode>())
        {
            if (node == this)
                continue;

            node.transform.localPosition = Vector3.zero;
            node.p1 = p1;
            node.p2 = p2;
            node.p3 = p3;
            node.elementNumber = elementNumber;
            node.segmentHeight = segmentHeight;
            node.calculateMesh();
        }
    }
}
