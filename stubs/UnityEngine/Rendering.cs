// Stand-in for the Unity engine: Renderer, MeshRenderer, TrailRenderer (materials and the enabled flag; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		// Material slots. A new renderer has one default material of its own, so `renderer.material.color`
		// works on any renderer the host creates without assigning one.
		Material[] slots = { new Material { name = "Default-Diffuse" } };
		// Slots whose material is this renderer's own copy (made by the `material`/`materials` getters); as
		// in Unity, the getters first copy any other material, assigned ones included.
		bool[] owned = { true };

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		/// <summary>The first material, as assigned (no copy).</summary>
		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set { SetSlot(0, value, false); }
		}

		/// <summary>Unity: the first time it is read, the renderer gets its own copy of the shared material
		/// (named "&lt;name&gt; (Instance)"), so changing it does not change other renderers.</summary>
		public Material material
		{
			get { return OwnSlot(0); }
			set { SetSlot(0, value, false); }
		}

		/// <summary>A copy of the slot array; the materials in it are the shared ones.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])slots.Clone(); }
			set
			{
				slots = value == null ? new Material[0] : (Material[])value.Clone();
				owned = new bool[slots.Length];
			}
		}

		/// <summary>Every slot made this renderer's own copy (see material); a copy of the array.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < slots.Length; i++) OwnSlot(i);
				return (Material[])slots.Clone();
			}
			set
			{
				slots = value == null ? new Material[0] : (Material[])value.Clone();
				owned = new bool[slots.Length];
			}
		}

		Material OwnSlot(int i)
		{
			if (i >= slots.Length) return null;
			if (!owned[i] && slots[i] != null)
			{
				slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)" };
				owned[i] = true;
			}
			return slots[i];
		}

		void SetSlot(int i, Material m, bool own)
		{
			if (slots.Length <= i)
			{
				System.Array.Resize(ref slots, i + 1);
				System.Array.Resize(ref owned, i + 1);
			}
			slots[i] = m;
			owned[i] = own;
		}

		/// <summary>Instantiate: the clone has its own slot array; it shares the materials until its own
		/// `material` getter copies them, as a Unity clone does.</summary>
		internal override Component CloneComponent()
		{
			var copy = (Renderer)base.CloneComponent();
			copy.slots = (Material[])slots.Clone();
			copy.owned = new bool[slots.Length];
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	/// <summary>A trail behind a moving object: only its settings are kept.</summary>
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool autodestruct { get; set; }
	}
}
