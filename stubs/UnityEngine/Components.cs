// Stand-in for Unity's camera, renderers, sprites, textures and audio: not Unity itself. Nothing is
// drawn or played (a renderer and a sound device are not rebuilt); their state is kept, and
// PlayOneShot prints the clip's name.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;
        public int pixelWidth = 720, pixelHeight = 1280;

        public static Camera main => FindObjectOfType<Camera>();

        // Orthographic: the middle of the screen is the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => Debug.Log("[sound] " + clip.name);
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the image's own size; StbImageSharp decodes it.
        public bool LoadImage(byte[] data)
        {
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            return true;
        }
    }
}
