/*
 * Base movement for units: it moves the transform, counts steps, alternates left and right
 * footprints, and tracks stop, cancel and invulnerability as counters. Timed coroutines or callers
 * raise and lower those counters, so overlapping effects stack and end independently.
 * CharacterMove is skipped while stopCount is non-zero. A step is registered once the unit is far
 * enough from the last step point, and each step lays a footprint and notifies the step checkers.
 * Release passes release to child iDeathChecker components and both footprint controllers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public interface iDeathChecker
{
    void release();
}


public class UnitMovement : MonoBehaviour
{
    /// <summary>
    /// Index into FootCtrls for the next print; starting at 1 makes the first footprint use
    /// RFootObj.
    /// </summary>
    private int tempFoot = 1;
    public float stepDistance = 2f;
    private const float MINSTEPDISTANCE = 0.05f;
    public float moveSpeed;
    public GameObject LFootObj, RFootObj; //발자국 프리팹
    protected FootPrintCtrl[] FootCtrls;
    public int stepCount { get; private set; }
    protected Transform characterTr { get; set; }

    protected Vector3 prevDir, prevV;
    protected int stopCount;
    protected int ImperviousCount;
    /// <summary>
    /// Non-zero while any AttackCancel timer runs; SilhouetteCtrl deactivates this unit's attacking
    /// objects while it is above zero.
    /// </summary>
    public int cancelCount { get; protected set; } //possible Attack to dontning Attack

    public delegate void delegateStepChecker(int step);
    protected delegateStepChecker StepChecker { get; set; }
    public bool isAttack { get; set; }

    public LayerMask DeadLayer { get; protected set; }

    private iDeathChecker[] DeathChecker;


    public void addStepChecker(delegateStepChecker stepChecker)
    {
        if (StepChecker == null)
            StepChecker = stepChecker;
        else
            StepChecker += stepChecker;
    }
    public void removeStepChecker(delegateStepChecker stepC)
    {
        if (StepChecker != null)
            StepChecker -= stepC;
    }

    public Quaternion getPrevDirection()
    {
        // Uses the direction of the last registered step, not the current input.
        return Quaternion.Euler(Vector3.up * (Vector3.Angle(Vector3.forward, prevDir) * (prevDir.x >= 0 ? 1 : -1)));
    }

    /// <summary>
    /// 즉시적인 공격 후딜만을 위한 함수
    /// </summary>
    public void Knockback(Vector3 dir, float Power)
    {
        StartCoroutine(iKnockback(dir, Power));
    }
    public IEnumerator iKnockback (Vector3 dir, float power)
    {
        AttackCancel(0.2f);
        float knockPow = power;

        stopCount++;
        // Each frame moves 5 * deltaTime of the remaining power, so the push decays exponentially.
        // Power 2 along a unit direction covers about 1.9 units, and stopCount blocks normal
        // movement meanwhile.
        while (knockPow > 0.1f)
        {
            float temp = knockPow * 5 * Time.deltaTime;
            transform.position += dir * temp;
            knockPow -= temp;
            yield return null;
        }
        stopCount--;
    }

    public void MovementStop(float timer)
    {
        StartCoroutine(IEstop(timer));
    }

    public void AttackCancel(float timer)
    {
        StartCoroutine(IECancel(timer));
    }

    public void Immotal(float timer)
    {
        StartCoroutine(IEImpervious(timer));
    }
    public void AddImmotalCount(int Count)
    {
        ImperviousCount += Count;
    }

    protected void setstepDistance(float f)
    {
        stepDistance = f > MINSTEPDISTANCE ? f : MINSTEPDISTANCE;
    }
    protected virtual void Awake()
    {
        init();
    }

    public void init()
    {
        // Stops coroutines left on this component before the footprint lifetime loops start.
        StopAllCoroutines();
        FootCtrls = new FootPrintCtrl[2];
        MonoBehaviour[] temp = GetComponentsInChildren<MonoBehaviour>();
        // Holds one slot per child MonoBehaviour, with null for those that do not implement
        // iDeathChecker; Release skips the nulls.
        DeathChecker = new iDeathChecker[temp.Length];
        for (int i = 0;  i < DeathChecker.Length; i++)
        {
            DeathChecker[i] = temp[i] as iDeathChecker;
        }

        // Each FootPrintCtrl starts its lifetime coroutine on this unit, so these must come after
        // StopAllCoroutines.
        FootCtrls[0] = new FootPrintCtrl(LFootObj, this );
        FootCtrls[1] = new FootPrintCtrl(RFootObj, this);
        characterTr = transform;

        stepCount = 0;
    }

    public void CharacterMove(Vector3 inputPos)
    {
        if (stopCount != 0)
        {
            return;
        }
        // Input with both x and z non-zero is scaled by 1/1.414, so (1,0,1) becomes about
        // (0.71,0,0.71).
        if (inputPos.x != 0 && inputPos.z != 0)
        {
            inputPos /= 1.414f;
        }
        
        // Translate uses local space by default, so the direction is relative to the unit's
        // rotation.
        characterTr.Translate(inputPos * moveSpeed * Time.deltaTime);
        
        // Turning shortens the step: the same direction gives 0.5 + 180/360 = 1.0 of stepDistance,
        // and a full reversal gives 0.5.
        float stepFootCheck = 0.5f + (((180 - Vector3.Angle(inputPos, prevDir)) / 360));
        if (Vector3.Distance(prevV, characterTr.position) >= stepDistance * stepFootCheck)
        {
            
            prevDir = inputPos;
            prevV = characterTr.position;
            stepCounting();
        }
    }

    IEnumerator IECancel(float timer)
    {
        cancelCount++;
        yield return new WaitForSeconds(timer);
        cancelCount--;
    }
    IEnumerator IEstop(float timer)
    {
        stopCount++;
        yield return new WaitForSeconds(timer);
        stopCount--;
    }
    IEnumerator IEImpervious (float timer)
    {
        ImperviousCount++;
        yield return new WaitForSeconds(timer);
        ImperviousCount--;
    }
    protected void stepCounting()
    {
        stepCount++;
        FootCtrls[tempFoot].footprinting(prevDir);
        tempFoot = tempFoot == 0 ? 1 : 0;
        if (gameObject.name == "Player")
            print("Step" + stepCount);
        StepChecker?.Invoke(stepCount);
    }

    protected virtual void Release()
    {
        foreach(iDeathChecker check in DeathChecker)
        {
            if(check != null)
                check.release();

        }
        for(int i = 0;  i < 2; i++)
        {
            FootCtrls[i].release();
        }

        // Resetting stopCount lets the unit move again after a release.
        stopCount = 0;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Subclasses set DeadLayer; PlayerMovement uses the EnemyAttack layer.
        if (other.gameObject.layer == DeadLayer)
        {
            DeadCollsion();
        }
    }
    public virtual void DeadCollsion()
    {

    }

    
}
