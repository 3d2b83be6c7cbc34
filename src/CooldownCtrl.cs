/*
 * Drives a cooldown indicator from the PlayerAttack on the same object. Awake takes the
 * SpriteRenderer on ArmParent and starts one endless coroutine. Each time the attack's
 * tempCooldown changes, that coroutine eases the material's _Progress float toward 1 -
 * tempCooldown / cooldown, so the value is 0 just after a refill and 1 when the attack is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CooldownCtrl : MonoBehaviour
{
    public Transform ArmParent;
    SpriteRenderer CooldownRenderer;
    public GameObject ArmPref;
    PlayerAttack Attack;
    int CoolDown;

    private void Awake()
    {
        if (ArmParent != null)
        {
            CooldownRenderer = ArmParent.GetComponent<SpriteRenderer>();
        }

        Attack = GetComponent<PlayerAttack>();
        StartCoroutine(progressSmooth());
    }


    IEnumerator progressSmooth()
    {
        int PrevCD = Attack.tempCooldown;
        while (true)
        {
            // Waits until tempCooldown differs from the last seen value, then eases toward it.
            yield return new WaitUntil(() => Attack.tempCooldown != PrevCD);
            // The ease starts from the fraction for the previously seen value: with cooldown 10
            // and PrevCD 10 this is 0.
            float cdFloat = 1 - PrevCD / (float)Attack.cooldown;
            float Distance = 1;
            // The target is recomputed every frame, so further changes during the ease are
            // followed; the loop ends once within 0.01 of it.
            while (Distance > 0.01f)
            {
                Distance = Mathf.Abs(cdFloat - (1 - Attack.tempCooldown / (float)Attack.cooldown));
                cdFloat = Mathf.Lerp(cdFloat, (1 - Attack.tempCooldown / (float)Attack.cooldown), Time.deltaTime * 15);

                CooldownRenderer.material.SetFloat("_Progress", cdFloat);
                yield return null;
            }

            PrevCD = Attack.tempCooldown;
            cdFloat = 1 - Attack.tempCooldown / (float)Attack.cooldown;
        }
    }  
}
