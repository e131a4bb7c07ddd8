using System;
using UnityEngine;

// a camera that follows a target (Offset) and zooms out with the target's speed (Zoom)
public class FollowSystem : MonoBehaviour
{
    [Serializable]
    public class Offset
    {
        public bool Enabled = true;
        public Vector2 offset = new Vector2(30, 10);
        public float Smooth = 5f;

        Transform target;
        Camera camera;

        public void Start(Transform target, Camera camera)
        {
            this.target = target;
            this.camera = camera;
            Enabled = true;
            if (target != null && camera != null)
                camera.transform.position = new Vector3(target.position.x + offset.x, target.position.y + offset.y, camera.transform.position.z);
        }

        public void OffsetTool()
        {
            if (!Enabled || target == null || camera == null)
                return;

            Vector3 position = camera.transform.position;
            position.x = target.position.x + offset.x;
            position.y = Mathf.Lerp(position.y, target.position.y + offset.y, Time.deltaTime * Smooth);
            camera.transform.position = position;
        }
    }

    [Serializable]
    public class Zoom
    {
        public bool Enabled = true;
        public float MinSize = 40f;
        public float MaxSize = 60f;
        public float ZoomOnSpeed = 0.2f;
        public float Smooth = 2f;

        Transform target;
        Camera camera;
        float lastX;

        public void Start(Transform target, Camera camera)
        {
            this.target = target;
            this.camera = camera;
            Enabled = true;
            if (target != null)
                lastX = target.position.x;
        }

        public void ZoomTool()
        {
            if (!Enabled || target == null || camera == null || Time.deltaTime == 0)
                return;

            float speed = Mathf.Abs(target.position.x - lastX) / Time.deltaTime;
            lastX = target.position.x;
            float size = Mathf.Clamp(MinSize + speed * ZoomOnSpeed, MinSize, MaxSize);
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, size, Time.deltaTime * Smooth);
        }
    }
}
