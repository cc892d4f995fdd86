// Stand-in for UnityEngine's Renderer, MeshRenderer and SkinnedMeshRenderer (plain: keeps its
// materials; draws nothing). Reading material/materials gives this renderer its own copies, as Unity does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];

        /// <summary>The first of this renderer's own materials (see materials).</summary>
        public Material material
        {
            get { Material[] own = materials; return own.Length > 0 ? own[0] : null; }
        }

        /// <summary>This renderer's own copies of its materials; they replace the shared ones.</summary>
        public Material[] materials
        {
            get
            {
                var own = new Material[shared.Length];
                for (int i = 0; i < shared.Length; i++)
                {
                    Material m = shared[i];
                    if (!ReferenceEquals(m, null) && !ReferenceEquals(m.instanceOwner, this))
                    {
                        m = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
                    }
                    own[i] = m;
                }
                shared = own;
                return (Material[])own.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                Material[] changed = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
                changed[0] = value;
                shared = changed;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
