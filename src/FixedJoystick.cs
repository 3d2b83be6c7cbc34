/*
 * Uses the base Joystick behaviour with no changes or overrides.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : Joystick
{
   
}
