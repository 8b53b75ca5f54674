// A stand-in for Unity's engine: placeholders for what draws, sounds and animates. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    //Blank art
    public class Sprite { }

    public class Renderer : Component
    {
        public string sortingLayerName;
        public Material material = new Material();

        //Each copy gets a material of its own
        internal override Component Copy()
        {
            Renderer r = (Renderer)base.Copy();
            r.material = new Material { color = material.color };
            return r;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component { }

    public class Camera : Behaviour
    {
        public float orthographicSize;

        //The active camera on an object tagged MainCamera
        public static Camera main
        {
            get
            {
                GameObject go = Engine.objects.Find(g => g.tag == "MainCamera" && g.activeInHierarchy && g.camera && g.camera.enabled);
                return go == null ? null : go.camera;
            }
        }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Vector2 pixelOffset;
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    //Keeps its parameters; the controller asset is not here, so it is in no named state
    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = 1f; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return false; }
    }
}
