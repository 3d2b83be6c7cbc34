// Stand-in for the Unity engine: materials, renderers, sprites, the camera and animation. Nothing is
// drawn; materials and renderers hold the values the scripts write, and an Animator's clip keys its
// object's script fields over its time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
    }

    /// <summary>A blank placeholder picture.</summary>
    public class Sprite : Object { }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        Material instance;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material => instance ??= new Material(sharedMaterial);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        public Color startColor, endColor;
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Camera : Behaviour { }

    /// <summary>Legacy animation. Its clips only change looks, which the stand-in does not draw.</summary>
    public class Animation : Behaviour
    {
        public void Play() { }
        public void Stop() { }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>Stepped: the value of the last key at or before the time.</summary>
        public float Evaluate(float time) => keys.LastOrDefault(k => k.time <= time, keys[0]).value;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal readonly List<(Type type, string field, AnimationCurve curve)> curves = new List<(Type, string, AnimationCurve)>();

        /// <summary>Keys a field of a script on the animated object; a bool field is true where the curve is not 0.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
            => curves.Add((type, propertyName, curve));
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;
    }

    /// <summary>Plays its controller's first clip from the start each time it is enabled, then holds the last keys.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal bool playing;
        internal float time;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal void Animate()
        {
            time = playing ? time + Time.deltaTime : 0;
            playing = true;
            foreach (var (type, field, curve) in runtimeAnimatorController.animationClips[0].curves)
            {
                Component target = gameObject.components.FirstOrDefault(type.IsInstanceOfType);
                FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                float value = curve.Evaluate(time);
                f.SetValue(target, f.FieldType == typeof(bool) ? value != 0 : (object)value);
            }
        }
    }

    static partial class Engine
    {
        /// <summary>After the coroutines: each live Animator moves on; one that was not live starts again.</summary>
        static void AnimateAll()
        {
            foreach (Animator animator in SceneObjects().SelectMany(g => g.components).OfType<Animator>())
            {
                if (animator.enabled && animator.gameObject.activeInHierarchy) animator.Animate();
                else animator.playing = false;
            }
        }
    }
}
