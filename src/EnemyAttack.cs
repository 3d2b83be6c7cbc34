/*
 * Attacks the player on the player's steps once the cooldown has passed and the player is in
 * detection range. It slashes toward the player and locks the unit for the attack animation. The
 * cooldown is counted in player steps from the end of that animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttack : AttackBasic, iDeathChecker
{
    /// <summary>
    /// Starting at int.MinValue makes cooldown plus this hugely negative, so the step test passes
    /// from the first step.
    /// </summary>
    int TempStepCooldown = int.MinValue;
    bool CooldownChecker = true;
    bool Respawn;

    protected override void Attack(int step)
    {
        //쿨타임 체크
        if (
            CooldownChecker 

            //쿨타임 체크가 진행됨
            &&  PlayerMovement.GetPlayerStep() > cooldown+TempStepCooldown

            //캐릭터가 사거리 내부에 존재
            && detectObject.isInRange) 
        {
            //초반에는 프리퀀시 조절때문에 호출 X
            if (Respawn)
            {
                Respawn = false;
                return;
            }

            //각도 체크
            Vector3 angle = PlayerMovement.GetPlayerPosition() - uMove.transform.position;
            angle.y = 0;


            // The angle between forward and the flat gap is unsigned, so the sign of x picks the
            // yaw direction.
            Quaternion qua1 = Quaternion.Euler(Vector3.up * (Vector3.Angle(Vector3.forward, angle) * (angle.x >= 0 ? 1 : -1)));
            Slash(qua1, animationLength);

            CooldownChecker = false;
            StartCoroutine(AnimationWait());
        }
            

    }

    IEnumerator AnimationWait()
    {
        yield return new WaitForSeconds(animationLength);
        // The cooldown counts from the player step reached when the animation ends. With cooldown
        // 3 and step 10 here, the next attack needs a step above 13.
        TempStepCooldown = PlayerMovement.GetPlayerStep();
        CooldownChecker = true;
    }

    protected override void Init()
    {
        base.Init();
        // Attack is also hooked to the player's step event on top of the base registration, and
        // release removes both.
        PlayerMovement.SetStepChecker(Attack);
        Respawn = true;
        CooldownChecker = true;
    }
    public override void release()
    {
        base.release();
        PlayerMovement.RemoveStepChecker(Attack);
        
        CooldownChecker = true;
    }




}
