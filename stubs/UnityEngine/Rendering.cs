// Stand-in for Unity's rendering types: they hold what the scripts set and draw nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public bool enabled = true;
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;

        /// <summary>
        /// The pivot argument is dropped here, while Unity stores it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }

        internal override void Cloned() { bools = new System.Collections.Generic.Dictionary<string, bool>(bools); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }
}
