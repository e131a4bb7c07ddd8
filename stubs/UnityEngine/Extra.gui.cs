// Stand-in for Unity engine members that the race GUI (GUIView's pick-up marks) calls.
namespace UnityEngine
{
    public sealed partial class Camera
    {
        // Orthographic projection: the camera's view (2 * orthographicSize high, aspect wide) onto the screen's pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3((d.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                (d.y / (2f * orthographicSize) + 0.5f) * Screen.height, d.z);
        }
    }
}
