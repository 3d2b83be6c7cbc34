// Stand-in for the Unity engine: UI text, images and buttons, the pointer events of the event system,
// and UnityEvent with its persistent calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Material material;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>The pointer's screen point; screen space is world x,y.</summary>
        public Vector2 position { get; internal set; }
    }
}

namespace UnityEngine.Events
{
    /// <summary>A call set up in a scene or prefab: a method of a target object, with an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>Adds a call as the scene or prefab file holds it; Instantiate points it at the copy.</summary>
        public void AddPersistentCall(Object target, string methodName, object argument = null)
            => calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public void Invoke()
        {
            foreach (PersistentCall call in calls)
            {
                object[] args = call.argument == null ? new object[0] : new[] { call.argument };
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == call.methodName && m.GetParameters().Length == args.Length);
                method.Invoke(call.target, args);
            }
        }
    }
}

namespace UnityEngine
{
    static partial class Engine
    {
        internal static GameObject pressed;

        /// <summary>The topmost active UI object under the point that handles pointer events (later in the hierarchy is on top).</summary>
        internal static GameObject HitTest(Vector2 point)
            => SceneObjects().Where(g => g.transform.parent is null).SelectMany(Tree)
                .Where(g => g.activeInHierarchy && g.transform is RectTransform && g.components.OfType<IEventSystemHandler>().Any())
                .LastOrDefault(g =>
                {
                    var rect = (RectTransform)g.transform;
                    Vector2 d = point - (Vector2)rect.position, size = rect.sizeDelta * rect.lossyScale;
                    return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2;
                });

        internal static void Pointer<T>(GameObject target, Vector2 point, Action<T, PointerEventData> call)
        {
            if (target == null) return;
            var data = new PointerEventData { position = point };
            foreach (T handler in target.components.OfType<T>().ToList())
            {
                try { call(handler, data); }
                catch (Exception e) { Report(e, typeof(T).Name); }
            }
        }
    }
}
