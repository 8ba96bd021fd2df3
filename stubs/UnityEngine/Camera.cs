// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera; main is the first enabled camera on an
// active object, in order of creation, and ScreenToWorldPoint maps screen pixels through orthographicSize.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> AllCameras = new List<Camera>();

        // half the height of the view in world units
        [SerializeField]
        private float _orthographicSize = 5f;

        public Camera()
        {
            AllCameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                AllCameras.RemoveAll(c => c == null);
                return AllCameras.Find(c => c.isActiveAndEnabled);
            }
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        // the screen's centre is the camera's position; z is the distance in front of the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float width = Screen.width;
            float height = Screen.height;
            var halfHeight = _orthographicSize;
            var halfWidth = _orthographicSize * width / height;
            var origin = transform.position;
            return new Vector3(
                origin.x + (position.x / width * 2f - 1f) * halfWidth,
                origin.y + (position.y / height * 2f - 1f) * halfHeight,
                origin.z + position.z);
        }
    }
}
