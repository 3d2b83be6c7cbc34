// Stand-in for the Unity engine: what the host program (example/) and the tests use to do the
// engine's part: register scenes, prefabs and layers, run frames, and feed keys and the pointer.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Forgets every object, scene, resource, layer, input and time, and seeds Random again.</summary>
        public static void Reset() => Engine.Reset();

        /// <summary>SceneManager.LoadScene builds the scene with this; its objects get messages once it has run.</summary>
        public static void RegisterScene(string name, System.Action build) => Engine.scenes[name] = build;

        /// <summary>Makes the prefab loadable with Resources.Load(path).</summary>
        public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;

        /// <summary>A new prefab root: an asset outside the scene, with its children.</summary>
        public static GameObject Prefab(string name, params System.Type[] components)
        {
            var prefab = new GameObject(name) { asset = true };
            foreach (System.Type type in components) prefab.AddComponent(type);
            return prefab;
        }

        public static void SetLayerName(int layer, string name) => LayerMask.names[name] = layer;

        public static void Frame() => Engine.Frame();

        static Vector2 pointer;

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);

        /// <summary>The pointer (a touch) goes down: Mouse0 is held and the UI object under it gets the press.</summary>
        public static void PointerDown(Vector2 point)
        {
            pointer = point;
            Input.Press(KeyCode.Mouse0);
            Engine.pressed = Engine.HitTest(point);
            Engine.Pointer<IPointerDownHandler>(Engine.pressed, point, (h, e) => h.OnPointerDown(e));
        }

        public static void PointerMove(Vector2 point)
        {
            pointer = point;
            Engine.Pointer<IDragHandler>(Engine.pressed, point, (h, e) => h.OnDrag(e));
        }

        /// <summary>The object that took the press gets the release, and a click when the pointer is still on it.</summary>
        public static void PointerUp()
        {
            Vector2 point = pointer;
            Input.Release(KeyCode.Mouse0);
            GameObject target = Engine.pressed;
            Engine.pressed = null;
            Engine.Pointer<IPointerUpHandler>(target, point, (h, e) => h.OnPointerUp(e));
            if (target != null && Engine.HitTest(point) == target)
                Engine.Pointer<IPointerClickHandler>(target, point, (h, e) => h.OnPointerClick(e));
        }
    }
}
