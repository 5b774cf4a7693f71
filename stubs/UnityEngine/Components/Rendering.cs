// Stand-in for the engine's rendering components (Renderer, MeshRenderer, SpriteRenderer,
// LineRenderer, MeshFilter, Light, Canvas, CanvasGroup): plain holders of what is set on them;
// nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		/// <summary>
		/// isVisible here is only enabled and active in the hierarchy, unlike Unity, where it means
		/// some camera currently sees the renderer.
		/// </summary>
		Material[] materialsValue = new Material[0];

		bool instanced;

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

		public Material[] materials
		{
			get { return (Material[])materialsValue.Clone(); }
			set { materialsValue = value ?? new Material[0]; }
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which applies the block's values when drawing this
		/// renderer.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties)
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
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length)
			{
				System.Array.Resize(ref positions, index + 1);
			}
			positions[index] = position;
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
			// Hands back the shared mesh itself, unlike Unity, which gives this filter its own
			// copy the first time, so edits through mesh here also change sharedMesh.
			get { return meshValue ??= new Mesh(); }
			set { meshValue = value; }
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }

		public int sortingOrder { get; set; }

		public float planeDistance { get; set; } = 100f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;

		public bool ignoreParentGroups { get; set; }
	}
}
