/*
 * Enums for joystick axis restriction and joystick kind.
 */
#region Enums
public enum AxisOptions { Both, Horizontal, Vertical }
public enum JoystickType { Fixed, Floating, Dynamic }
#endregion
