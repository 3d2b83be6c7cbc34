/*
 * Deactivates its object after DelayTick LateUpdate calls, counting from each enable.
 */
using UnityEngine;
public class ObjectSleep : MonoBehaviour
{
    public int DelayTick;
    private int delayTick;

    void OnEnable()
    {
        // The countdown is reloaded on each enable, so a pooled object gets the full delay every
        // time it is reused.
        delayTick= DelayTick;
    }

    void LateUpdate()
    {
        delayTick--;
        if (delayTick == 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
