/*
 * Serves as the base for units that attack on each movement step. Awake finds the unit's
 * UnitMovement and child AttackDetecting and reads the attack effect's clip length. Init then
 * registers the subclass's Attack as a step checker on that movement. Slash takes a pooled effect
 * object, places and rotates it, and can also freeze the unit for a set time while isAttack is
 * true. release undoes the registration and hides the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AttackBasic : MonoBehaviour,iDeathChecker
{
    public GameObject AttackPref;          //공격이펙트 프리팹
    public int cooldown;
    protected UnitMovement uMove;
    
    [HideInInspector]
    public AttackDetecting detectObject;

    protected float animationLength { get; private set; }
    private GameObject AttackObject;
    protected bool isStart = true;
    protected abstract void Attack(int step);
    protected virtual void Awake()
    {
        uMove = GetComponent<UnitMovement>();
        detectObject = transform.GetComponentInChildren<AttackDetecting>();
        setAnimationLength();
    }
    public void setAnimationLength()
    {
        // The first clip of the effect prefab's Animator is taken as the attack length. It also
        // serves as the lifetime passed to the object pool.
        animationLength = AttackPref.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;
    }

    public IEnumerator IEAttackTimer(float T)
    {
        uMove.isAttack = true;
        yield return new WaitForSeconds(T);
        uMove.isAttack = false;
    }

    protected virtual void Start()
    {
        // On the first activation, OnEnable runs before Start while isStart is still true, so only
        // Start calls Init. Later re-enables call Init from OnEnable, which registers Attack once
        // per activation.
        if (isStart)
        {
            isStart = false;
            Init();
        }
    }
    protected virtual void OnEnable()
    {
        if (!isStart)
        {
            Init();
        }
    }



    protected virtual void Init()
    {
        uMove.addStepChecker(Attack);
    }

    protected virtual GameObject Slash(Quaternion dir)
    {

        // AttackObject keeps only the latest effect, and release deactivates only that one.
        AttackObject = ObjectResourcesManager.Instance.getGameObject(AttackPref,animationLength);
        AttackObject.transform.position = transform.position;
        AttackObject.transform.rotation = dir;
        AttackObject.SetActive(true);
        if (SilhouetteCtrl.instanceDic.ContainsKey(AttackObject))
        {
            SilhouetteCtrl.instanceDic[AttackObject].uCtrl = uMove;
        }        
        return AttackObject;
        
    }

    //방향, 행동불능시간
    protected virtual GameObject Slash(Quaternion dir,float Time)
    {
        
        // Time is the lock-out duration, and it both stops movement and holds isAttack for that
        // long.
        var tempObject = Slash(dir);
        uMove.MovementStop(Time);
        StartCoroutine(IEAttackTimer(Time));
        return tempObject;
    }

    public virtual void release()
    {
        if(AttackObject && AttackObject.activeSelf) AttackObject.SetActive(false);
        // Subclasses that register Attack elsewhere must remove it there too.
        uMove.removeStepChecker(Attack);
    }
}
