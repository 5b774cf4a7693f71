// Stand-in for the engine's rendering components (Renderer, MeshRenderer, SpriteRenderer,
// LineRenderer, MeshFilter, Light, Canvas, CanvasGroup): plain holders of what is set on them;
// nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] materialsValue = new Material[0];

		public bool enabled { get; set; } = true;

		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		public Material sharedMaterial
		{
			get { return materialsValue.Length > 0 ? materialsValue[0] : null; }
			set { materialsValue = new[] { value }; }
		}

		public Material material
		{
			get
			{
				if (materialsValue.Length > 0 && materialsValue[0] != null && !instanced)
				{
					materialsValue[0] = new Material(materialsValue[0]);
					instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		bool instanced;

		public Material[] sharedMaterials
		{
			get { return (Material[])materialsValue.Clone(); }
			set { materialsValue = value ?? new Material[0]; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				world.Encapsulate(transform.TransformPoint(local.min));
				world.Encapsulate(transform.TransformPoint(local.max));
				return world;
			}
		}

		public int sortingOrder { get; set; }

		public int sortingLayerID { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }

		public bool receiveShadows { get; set; } = true;

		MaterialPropertyBlock block;

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block = properties;
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		public bool flipX { get; set; }

		public bool flipY { get; set; }

		public Vector2 size { get; set; }
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();

		public int positionCount
		{
			get { return positions.Count; }
			set
			{
				while (positions.Count < value)
				{
					positions.Add(Vector3.zero);
				}
				if (positions.Count > value)
				{
					positions.RemoveRange(value, positions.Count - value);
				}
			}
		}

		public float startWidth { get; set; } = 1f;

		public float endWidth { get; set; } = 1f;

		public float widthMultiplier { get; set; } = 1f;

		public Color startColor { get; set; } = Color.white;

		public Color endColor { get; set; } = Color.white;

		public bool useWorldSpace { get; set; } = true;

		public bool loop { get; set; }

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Count)
			{
				positionCount = index + 1;
			}
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}

		public void SetPositions(Vector3[] newPositions)
		{
			positions.Clear();
			positions.AddRange(newPositions);
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshValue;

		public Mesh sharedMesh
		{
			get { return meshValue; }
			set { meshValue = value; }
		}

		public Mesh mesh
		{
			get { return meshValue ??= new Mesh(); }
			set { meshValue = value; }
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;

		public Color color { get; set; } = Color.white;

		public float range { get; set; } = 10f;

		public LightType type { get; set; } = LightType.Directional;
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point,
		Area
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public float scaleFactor { get; set; } = 1f;

		public float referencePixelsPerUnit { get; set; } = 100f;

		public bool overrideSorting { get; set; }

		public int sortingOrder { get; set; }

		public int sortingLayerID { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public bool pixelPerfect { get; set; }

		public float planeDistance { get; set; } = 100f;

		public bool isRootCanvas
		{
			get { return rootCanvas == this; }
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;

		public bool ignoreParentGroups { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		public Color GetColor()
		{
			return color;
		}

		public void SetColor(Color value)
		{
			color = value;
		}

		Color color = Color.white;

		public float GetAlpha()
		{
			return color.a;
		}

		public void SetAlpha(float alpha)
		{
			color.a = alpha;
		}

		public bool cull { get; set; }

		public void Clear()
		{
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}
