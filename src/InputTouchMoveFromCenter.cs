/*
 * Moves the object while the mouse button or a touch is held, pushing it toward the pressed side
 * of the screen. The push grows the farther the press is from the centre.
 */
using UnityEngine;

public class InputTouchMoveFromCenter : MonoBehaviour {

    public int speed = 30;

	void Start () {
	
	}
	
	void Update () {
        // Lets touches be read through the mouse calls below.
        Input.simulateMouseWithTouches = true;

        Vector3 touchPos = Vector3.one;

        if (Input.GetMouseButton(0))
        {
            touchPos = Input.mousePosition;
            int screenWidth = Screen.width;
            int screenHeight = Screen.height;
            Vector3 forceDir = new Vector3(getForceO1(touchPos.x / screenWidth), getForceO1(touchPos.y / screenHeight));
            transform.position += forceDir * speed * Time.deltaTime;
        }
	}

    /// <summary>
    /// Maps a 0..1 screen fraction to -1..1 by distance from the centre. For example, 0.25 becomes
    /// 0.5, then 0.5, then -0.5; 0.5 gives 0; 1.0 gives 1; 0 gives -1.
    /// </summary>
    float getForceO1(float screenPointAspect)
    {
        float val = screenPointAspect;
        if (val < 0.5f)
            val = val * 2.0f;
        else
            val = (1.0f - val) * 2.0f;

        val = 1.0f - val;

        if (screenPointAspect < 0.5f)
            val *= -1.0f;

        return val;
    } 
}
