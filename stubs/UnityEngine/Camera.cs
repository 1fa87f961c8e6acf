// Stand-in for UnityEngine.Camera: a perspective view over the Screen, for projecting points (nothing is drawn).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f;
		public int cullingMask = -1;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// x and y from 0 to 1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + 0.5f * p.x / (p.z * TanHalf * Aspect), 0.5f + 0.5f * p.y / (p.z * TanHalf), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * position.z * TanHalf * Aspect, (position.y - 0.5f) * 2f * position.z * TanHalf, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
