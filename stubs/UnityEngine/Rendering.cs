// Stand-in for the Unity engine: Renderer, MeshRenderer, TrailRenderer (materials and the enabled flag; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		// Material slots. A new renderer has one default material of its own, so `renderer.material.color`
		// works on any renderer the host creates without assigning one.
		Material[] slots = { new Material { name = "Default-Diffuse" } };
		// Slots whose material is this renderer's own copy (made by the `material` getter); as
		// in Unity, the getter first copies any other material, assigned ones included.
		bool[] owned = { true };

		public bool enabled { get; set; } = true;

		/// <summary>The first material, as assigned (no copy).</summary>
		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
		}

		/// <summary>Unity: the first time it is read, the renderer gets its own copy of the shared material
		/// (named "&lt;name&gt; (Instance)"), so changing it does not change other renderers.</summary>
		public Material material
		{
			get { return OwnSlot(0); }
			set { SetSlot(0, value); }
		}

		/// <summary>A copy of the slot array; the materials in it are the shared ones.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])slots.Clone(); }
			set { slots = (Material[])value.Clone(); owned = new bool[slots.Length]; }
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

		void SetSlot(int i, Material m)
		{
			if (slots.Length <= i)
			{
				System.Array.Resize(ref slots, i + 1);
				System.Array.Resize(ref owned, i + 1);
			}
			slots[i] = m;
			owned[i] = false;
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

	/// <summary>A trail behind a moving object: nothing is kept or drawn.</summary>
	public class TrailRenderer : Renderer { }
}
