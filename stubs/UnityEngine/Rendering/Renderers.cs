// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and MeshFilter (engine stand-in): materials with
// Unity's per-renderer instances; a renderer is visible when an enabled camera sees its position.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // The art is not here: every renderer starts with a white material of its own, shared by its copies.
        private Material _sharedMaterial = new Material("Default-Material");
        private bool _instanced;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _instanced = false;
            }
        }

        // Reading makes (once) an instance of the shared material for this renderer alone, as Unity does.
        public Material material
        {
            get
            {
                if (!_instanced && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" };
                    _instanced = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _instanced = false;
            }
        }

        public bool isVisible
        {
            get
            {
                if (!gameObject.activeInHierarchy)
                {
                    return false;
                }
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.Sees(transform.position))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        private bool _instanced;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set
            {
                _sharedMesh = value;
                _instanced = false;
            }
        }

        // Reading makes (once) this filter's own copy of the shared mesh, or a new empty mesh when there is none.
        public Mesh mesh
        {
            get
            {
                if (!_instanced)
                {
                    Mesh copy = new Mesh { name = _sharedMesh != null ? _sharedMesh.name + " Instance" : "" };
                    if (_sharedMesh != null)
                    {
                        copy.bounds = _sharedMesh.bounds;
                    }
                    _sharedMesh = copy;
                    _instanced = true;
                }
                return _sharedMesh;
            }
        }
    }
}
