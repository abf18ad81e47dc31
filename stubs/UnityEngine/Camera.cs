// Stand-in for the engine's Camera: it holds its settings and maps points between the screen and
// the world as a camera looking along its own +z would; it draws nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;

		// The first enabled camera on an active object tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in allCameras)
				{
					if (cam.gameObject.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		// The enabled cameras on active objects of the scene, in the order made.
		public static Camera[] allCameras
		{
			get
			{
				return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);
			}
		}

		public static int allCamerasCount
		{
			get { return allCameras.Length; }
		}

		// The part of the screen the camera draws to, in pixels.
		public Rect pixelRect
		{
			get
			{
				return new Rect(rect.x * Screen.width, rect.y * Screen.height,
					rect.width * Screen.width, rect.height * Screen.height);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }

		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// Half the height of the view at distance z in front of the camera.
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		// x and y in pixels, z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float nx = r.width > 0f ? (position.x - r.x) / r.width * 2f - 1f : 0f;
			float ny = r.height > 0f ? (position.y - r.y) / r.height * 2f - 1f : 0f;
			float half = HalfHeight(position.z);
			Vector3 local = new Vector3(nx * half * aspect, ny * half, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = HalfHeight(local.z);
			float nx = half != 0f ? local.x / (half * aspect) : 0f;
			float ny = half != 0f ? local.y / half : 0f;
			Rect r = pixelRect;
			return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
		}

		// A ray from the near plane under the screen point, along the camera's view.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.rotation * new Vector3(0f, 0f, 1f));
			return new Ray(near, near - transform.position);
		}
	}
}
