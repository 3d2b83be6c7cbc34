using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A stick that acts as the fixed, floating or dynamic kind that joystickType names.
/// </summary>
public class VariableJoystick : Joystick
{
    public JoystickType joystickType = JoystickType.Fixed;
    [SerializeField] private float moveThreshold = 1;

    public JoystickType getStickType()
    {
        return joystickType;
    }

    protected override void Start()
    {
        base.Start();
        // Only the fixed kind shows its background before a press.
        background.gameObject.SetActive(joystickType == JoystickType.Fixed);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (joystickType != JoystickType.Fixed)
        {
            background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
            background.gameObject.SetActive(true);
        }
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (joystickType != JoystickType.Fixed)
            background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (joystickType == JoystickType.Dynamic && magnitude > moveThreshold)
        {
            // Dragged by the overshoot past the threshold, as the dynamic kind is.
            background.anchoredPosition += normalised * (magnitude - moveThreshold) * radius;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
