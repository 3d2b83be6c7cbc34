/*
 * Each frame writes the assigned joystick's current stick type name into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameSetStickType : MonoBehaviour
{
    Text txt;
    public VariableJoystick joyStick;
    void Start()
    {
        txt = GetComponent<Text>();
    }

    void Update()
    {
        txt.text = joyStick.getStickType().ToString();
    }
}
