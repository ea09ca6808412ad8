// Stand-ins for Unity's Renderer, SpriteRenderer, Sprite, Camera, Canvas and ParticleSystem (nothing is drawn).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        // World bounds of a drawing one unit wide and high, scaled by the world scale.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Color colorValue = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        private float orthographicSizeValue = 5f;
        private float aspectValue = 16f / 9f;
        private int pixelWidthValue = 1920;

        // The first live, active and enabled camera.
        public static Camera main
        {
            get
            {
                // Ignores the MainCamera tag that Unity's Camera.main looks for, so any enabled
                // camera found first is returned.
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return orthographicSizeValue; }
            set { orthographicSizeValue = value; }
        }

        public float aspect
        {
            get { return aspectValue; }
            set { aspectValue = value; }
        }

        public int pixelWidth
        {
            get { return pixelWidthValue; }
            set { pixelWidthValue = value; }
        }
    }

    public class ParticleSystem : Component
    {
        private bool emissionEnabled = true;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // Writes through to its particle system.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }
}
