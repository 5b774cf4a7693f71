// Stand-in for the engine's UnityEngine.Camera: a holder of its settings that maps between world,
// viewport and screen points with a plain perspective or orthographic model; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera()
		{
			cameras.Add(this);
		}

		static IEnumerable<Camera> Live()
		{
			cameras.RemoveAll(c => c.destroyed);
			return cameras.Where(c => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy).ToList();
		}

		public static Camera main
		{
			get { return Live().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float aspect
		{
			get { return pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; }
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get { return worldToCameraMatrix.inverse; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			if (orthographic)
			{
				float halfWidth = orthographicSize * aspect;
				return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
			}
			float halfHeight = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float z = local.z == 0f ? 1e-6f : local.z;
			return new Vector3(local.x / (z * halfHeight * aspect) * 0.5f + 0.5f, local.y / (z * halfHeight) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float dx = (position.x - 0.5f) * 2f;
			float dy = (position.y - 0.5f) * 2f;
			Vector3 local;
			if (orthographic)
			{
				local = new Vector3(dx * orthographicSize * aspect, dy * orthographicSize, position.z);
			}
			else
			{
				float halfHeight = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
				local = new Vector3(dx * halfHeight * aspect * position.z, dy * halfHeight * position.z, position.z);
			}
			return transform.TransformPoint(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width > 0f ? (position.x - p.x) / p.width : 0f, p.height > 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(transform.position, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		/// <summary>
		/// Empty in this stub, so the call changes nothing; Unity renders the camera with the given
		/// shader in place of each object's own.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag)
		{
		}

		/// <summary>
		/// Empty as well; in Unity this returns the camera to normal rendering.
		/// </summary>
		public void ResetReplacementShader()
		{
		}
	}
}
