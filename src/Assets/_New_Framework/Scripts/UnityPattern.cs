/*
 * Describes a level pattern by the horizontal span of its EasyHill2DNode children. leftPosition
 * and rightPosition are found on first use and then cached. Awake records the object name as
 * PatternName and stores the width as size. ExecuteInEditMode makes Awake run in the editor as
 * well.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class UnityPattern : MonoBehaviour
{
    [HideInInspector]
    public List<string> RandomPatternNames = new List<string>();
    [HideInInspector]
    public bool isRandom;
    [HideInInspector]
    public string PatternName = string.Empty;

    void Awake()
    {
        PatternName = gameObject.name;
        // size is rightPosition minus leftPosition; with no hills both are zero, so size is zero.
        size = rightPosition - leftPosition;
    }

    Vector2? p_leftPosition;
    /// <summary>
    /// Origin of the leftmost hill by x. It is computed once and cached, so hills moved later are
    /// ignored. With no hills nothing is cached, and it returns zero, logging an error unless
    /// isRandom is set.
    /// </summary>
    public Vector2 leftPosition
    {
        get
        {
            if (p_leftPosition == null)
            {
                EasyHill2DNode[] hills = gameObject.GetComponentsInChildren<EasyHill2DNode>();
                if (hills.Length > 0)
                {
                    p_leftPosition = hills[0].transform.position;
                    foreach (EasyHill2DNode hill in hills)
                    {
                        if (hill.transform.position.x < p_leftPosition.Value.x)
                        {
                            p_leftPosition = hill.transform.position;
                        }
                    }
                }
            }
            if (p_leftPosition != null)
                return p_leftPosition.Value;
            if (isRandom == false)
                Debug.LogError("Can't find left position of pattern: " + gameObject.name);
            return Vector2.zero;
        }
        private set { p_leftPosition = value; }
    }

    Vector2? p_rightPosition;
    /// <summary>
    /// End of the rightmost hill, taken as each hill's position plus its p3 offset; for example, a
    /// hill at x 10 with p3.x 5 ends at 15. It is cached and falls back to zero the same way as
    /// leftPosition.
    /// </summary>
    public Vector2 rightPosition
    {
        get
        {
            if (p_rightPosition == null)
            {
                EasyHill2DNode[] hills = gameObject.GetComponentsInChildren<EasyHill2DNode>();
                if (hills.Length > 0)
                {
                    p_rightPosition = hills[0].transform.position + new Vector3(hills[0].p3.x, hills[0].p3.y);
                    foreach (EasyHill2DNode hill in hills)
                    {
                        if (hill.transform.position.x + hill.p3.x > p_rightPosition.Value.x)
                        {
                            p_rightPosition = hill.transform.position + new Vector3(hill.p3.x, hill.p3.y);
                        }
                    }
                }
            }
            if (p_rightPosition != null)
                return p_rightPosition.Value;
            if (isRandom == false)
                Debug.LogError("Can't find right position of pattern: " + gameObject.name);
            return Vector2.zero;
        }
        private set { p_rightPosition = value; }
    }

    [HideInInspector]
    public Vector2 size;
}
