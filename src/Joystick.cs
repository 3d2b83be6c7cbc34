using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: a press in its area moves the handle inside the background, and the offset from
/// the background's centre, in radii and at most one, is the input.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float Horizontal { get { return input.x; } }
    public float Vertical { get { return input.y; } }
    public Vector2 Direction { get { return new Vector2(Horizontal, Vertical); } }
    public bool isPress { get; private set; }

    public AxisOptions axisOptions = AxisOptions.Both;
    public RectTransform background = null;
    public RectTransform handle = null;

    // The canvas is drawn over the screen, so screen points need no camera.
    private Camera cam = null;
    private Vector2 input = Vector2.zero;

    protected virtual void Start()
    {
        handle.anchoredPosition = Vector2.zero;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2;
        input = (eventData.position - (Vector2)background.position) / radius;
        if (axisOptions == AxisOptions.Horizontal)
            input.y = 0;
        else if (axisOptions == AxisOptions.Vertical)
            input.x = 0;
        HandleInput(input.magnitude, input.normalized, radius, cam);
        handle.anchoredPosition = input * radius;
    }

    /// <summary>
    /// Keeps the input inside one radius; the kinds override it to move the background.
    /// </summary>
    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1)
            input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        input = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// A screen point as an anchored position of the background, whose parent is this stick's area.
    /// </summary>
    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {
        return screenPosition - (Vector2)transform.position;
    }
}
