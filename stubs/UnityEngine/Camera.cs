// Stand-in for the engine's Camera: it holds its screen rect and maps screen points to the world as
// a perspective camera (60 degrees of view) looking along its own +z would, or as an orthographic
// one (an interface's camera) orthographicSize high above and below its middle; it draws nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public bool orthographic;
		public float orthographicSize = 5f;
		const float FieldOfView = 60f;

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
		static Camera[] allCameras
		{
			get
			{
				return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);
			}
		}

		// The part of the screen the camera draws to, in pixels.
		Rect pixelRect
		{
			get
			{
				return new Rect(rect.x * Screen.width, rect.y * Screen.height,
					rect.width * Screen.width, rect.height * Screen.height);
			}
		}

		float aspect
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
			return z * Mathf.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		// x and y in pixels, z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float nx = r.width > 0f ? (position.x - r.x) / r.width * 2f - 1f : 0f;
			float ny = r.height > 0f ? (position.y - r.y) / r.height * 2f - 1f : 0f;
			float half = orthographic ? orthographicSize : HalfHeight(position.z);
			Vector3 local = new Vector3(nx * half * aspect, ny * half, position.z);
			return transform.position + transform.rotation * local;
		}

		// The screen point (pixels, and the distance in front of the camera as z) of a world point.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = orthographic ? orthographicSize : HalfHeight(local.z);
			float nx = half > 0f ? local.x / (half * aspect) : 0f;
			float ny = half > 0f ? local.y / half : 0f;
			return new Vector3(r.x + (nx + 1f) / 2f * r.width, r.y + (ny + 1f) / 2f * r.height, local.z);
		}

		// The ray under the screen point, from the camera's plane into the view: along the camera's
		// axis (orthographic) or out from the camera through the point (perspective).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 from = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
			return new Ray(from, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - from);
		}
	}
}
