// Stand-in for UnityEngine animation, audio, cameras and rendering: not Unity's code. There is no
// renderer or sound device: textures keep pixels, a played sound prints "audio: <clip name>",
// an Animator keeps its parameters and, with no clips, stays in its Idle-tagged state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports whether the layer is blending
        /// between states.
        /// </summary>
        public bool IsInTransition(int layer) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo();
    }

    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag) => tag == "Idle";
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayClipAtPoint(clip, transform.position);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip) Debug.Log("audio: " + clip.name);
        }
    }

    public class Camera : Behaviour
    {
        const float Fov = 60;
        /// <summary>
        /// Any enabled camera qualifies here, with no tag check, unlike Unity, which returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled);
        static float Tan => Mathf.Sin(Fov / 2 * Mathf.Deg2Rad) / Mathf.Cos(Fov / 2 * Mathf.Deg2Rad);
        static float Aspect => (float)Screen.width / Screen.height;

        public Ray ViewportPointToRay(Vector3 p) =>
            new Ray(transform.position, transform.rotation * new Vector3((2 * p.x - 1) * Tan * Aspect, (2 * p.y - 1) * Tan, 1));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * Tan) + 1) / 2 * Screen.height, l.z);
        }
    }

    public static class Gizmos
    {
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored in this stub, unlike Unity, where they set the sprite's
        /// area and origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public enum HumanBodyBones { Hips, Spine, Chest, Neck, Head, LeftHand, RightHand }
}
