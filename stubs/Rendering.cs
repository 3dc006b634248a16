// Stand-in for Unity's rendering state: Camera, Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Texture,
// Texture2D, Shader, Mesh, MeshFilter, RenderSettings, GUI; also Animator and ParticleSystem. State only: nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the height of the view in world units.
        public float orthographicSize { get; set; } = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels (0,0 bottom left) to the world, as an orthographic view from this camera's transform;
        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            return transform.position
                + transform.right * (nx * orthographicSize * aspect)
                + transform.up * (ny * orthographicSize)
                + transform.forward * position.z;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private static Texture2D white;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "white" };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        private Material[] materialsValue = new Material[0];

        // Whether this renderer's materials are its own copies (made on the first read of material/materials).
        private bool ownCopies;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => materialsValue.Length > 0 ? materialsValue[0] : null;
            set => materialsValue = new[] { value };
        }

        // Reading gives this renderer its own copy, so changing it leaves other renderers alone.
        public Material material
        {
            get
            {
                MakeOwnCopies();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownCopies = false;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeOwnCopies();
                return (Material[])materialsValue.Clone();
            }
            set
            {
                materialsValue = value == null ? new Material[0] : (Material[])value.Clone();
                ownCopies = false;
            }
        }

        private void MakeOwnCopies()
        {
            if (!ownCopies)
            {
                materialsValue = materialsValue.Select(m => m == null ? null : new Material(m)).ToArray();
                ownCopies = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Color[] colors { get; set; } = new Color[0];
    }

    public class MeshFilter : Component
    {
        private bool ownCopy;
        private Mesh sharedMeshValue;

        public Mesh sharedMesh
        {
            get => sharedMeshValue;
            set
            {
                sharedMeshValue = value;
                ownCopy = false;
            }
        }

        // Reading gives this filter its own copy of the mesh.
        public Mesh mesh
        {
            get
            {
                if (!ownCopy)
                {
                    var source = sharedMeshValue;
                    sharedMeshValue = new Mesh { name = source?.name, colors = source == null ? new Color[0] : (Color[])source.colors.Clone() };
                    ownCopy = true;
                }
                return sharedMeshValue;
            }
            set => sharedMesh = value;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        // There is no screen: drawing does nothing.
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class Animator : Behaviour
    {
        // A list, so that Instantiate gives a clone its own (see Engine.CopyValue).
        private List<string> triggers = new List<string>();

        // No state machine consumes triggers: a trigger stays set until ResetTrigger.
        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name) => triggers.Remove(name);

        public bool IsTriggerSet(string name) => triggers.Contains(name);

        // Nothing reads a bool back.
        public void SetBool(string name, bool value)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public float time { get; set; }

        public float duration { get; set; } = 1f;

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
