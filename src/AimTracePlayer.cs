using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AimTracePlayer : MonoBehaviour
{
    public float TraceTime;
    public float RotationSpeed;

    private void OnEnable()
    {
        // Turns toward the player for TraceTime seconds after each enable, then stops turning.
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        for(float i=0;i < TraceTime;i+= Time.deltaTime)
        {
            Vector3 tempPosGap = PlayerMovement.GetPlayerPosition() - transform.position;
            // The gap is rotated into this object's yaw, so its angle to local forward tells how far
            // and the sign of x which way to turn.
            tempPosGap = Quaternion.Euler(0, -transform.rotation.eulerAngles.y, 0) * tempPosGap;
            float angle = Vector3.Angle(tempPosGap, Vector3.forward);
            float x = tempPosGap.x;
            float tempRotSpeed = RotationSpeed * Time.deltaTime;
            // The step is capped at the remaining angle so the turn does not overshoot.
            if(angle < tempRotSpeed) tempRotSpeed = angle;
            transform.Rotate(Vector3.up * tempRotSpeed*(x > 0 ? 1 : -1)); // 양수 90도 : +회전, 음수 90도 : - 회전

            yield return null;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void Update()
    {
        
    }
}
