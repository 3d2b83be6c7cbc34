/*
 * A parry with three cooldown modes: none, lowered per Attack call, or lowered per kill. Parry,
 * from Space or a UI event, freezes movement, sets UseParry for the animation length, resets the
 * cooldown and slashes in the movement direction. While UseParry is set, each collider from the
 * unit's DeadLayer is handled once. If ParryTiming is true, the unit gets a small knockback, time
 * is slowed and the knockback object is shown; otherwise the knockback is larger. A
 * ProgressBarSmoother mirrors the cooldown onto CooldownImg's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum ParryType
{
    NOCoolDown,
    StepCoolDown,
    KillCoolDown,
}

public class ParryCtrl : AttackBasic
{
    private const int DEFAULT_KILLCOOLDOWN = 5;
    private const int DEFAULT_STEPCOOLDOWN = 10;
    ProgressBarSmoother smoother;
    int MAX_Cooldown;

    [SerializeField]
    private int killCooldownChecker;

    bool UseParry;
    public bool ParryTiming;

    [SerializeField]
    private ParryType parryType;
    public GameObject SpecialAttackPref;
    public Image CooldownImg;

    public GameObject knockBackObject;

    protected override void Attack(int step)
    {
        if (parryType == ParryType.StepCoolDown)
        {
            // In StepCoolDown mode each Attack call lowers the cooldown by one, so from 10 it
            // takes ten calls to be ready.
            cooldown--;
        }

    }

    bool prevTiming;
    public float knockbackPower = 0.5f;
    List<GameObject> DefenceColli = new List<GameObject>();
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Parry();
        }


        // Step and kill decrements can overshoot below zero, and clamping keeps the smoother's
        // value between 0 and MAX_Cooldown.
        if (cooldown < 0)
            cooldown = 0;

        smoother.Temp = cooldown;
        // On every change of ParryTiming the immunity counter goes up on true and down on false,
        // so the two transitions balance out. The knockback object is hidden and the list of
        // handled colliders is emptied.
        if (prevTiming != ParryTiming)
        {
            uMove.AddImmotalCount(ParryTiming ? 1 : -1);
            prevTiming = ParryTiming;
            knockBackObject.SetActive(false);
            DefenceColli.Clear();
        }
        if(parryType == ParryType.KillCoolDown) //킬 쿨다운일 경우 킬 횟수를 체크
        {
            // Counts kills since the last check: with KillCount 12 and a checker of 9, the
            // cooldown drops by 3 and the checker moves to 12.
            int temp = MainGameManager.Instance.KillCount - killCooldownChecker  ;
            if (temp  > 0)
            {
                cooldown -= temp;
                killCooldownChecker  = MainGameManager.Instance.KillCount;
            }
        }
    }
    public void Parry()//Event
    {
        if (!UseParry && cooldown <= 0)
        {
            uMove.MovementStop(animationLength);
            // In NOCoolDown mode Parry grants no timed invulnerability here.
            if (parryType != ParryType.NOCoolDown)
                uMove.Immotal(animationLength);
            StartCoroutine(IEParryTimer());
            resetCooldown();
            Slash(PlayerMovement.getDirection_Quat(), animationLength*0.8f);
        }
    }


    public IEnumerator IEParryTimer()
    {
        // UseParry also gates Parry itself, so a second press during the animation is ignored.
        uMove.isAttack = UseParry = true;

        yield return new WaitForSeconds(animationLength);

        uMove.isAttack = UseParry = false;
    }
    public void TypeSwap()
    {
        // Cycles NOCoolDown, StepCoolDown, KillCoolDown and back to NOCoolDown; this relies on the
        // enum's declaration order.
        parryType = parryType + 1;
        if (parryType > ParryType.KillCoolDown)
            parryType = ParryType.NOCoolDown;


        resetCooldown();
    }
    public void setTypeName(Text txt)
    {
        txt.text = parryType.ToString();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == uMove.DeadLayer)
        {
            if (UseParry == true)
            {
                // A collider already in DefenceColli is skipped until the list is cleared on the
                // next ParryTiming change.
                if (DefenceColli.Find(x => x.gameObject == other.gameObject) == false)
                {
                    if (ParryTiming == true)
                    {
                        Debug.Log("패링성공");
                        // Pushes the unit away from the hit. The vector is not normalized, so the
                        // push grows with the distance between the two objects.
                        Vector3 temp = (transform.position - other.transform.position);
                        uMove.Knockback(temp,0.5f);
                        MainGameManager.Instance.Slow(0.5f);
                        knockBackObject.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("패링실패");
                        Vector3 temp = (transform.position - other.transform.position);
                        uMove.Knockback(temp, 2f);
                    }
                    DefenceColli.Add(other.gameObject);
                }
            }
        }


    }

    public void resetCooldown()//Event
    {
        switch (parryType)
        {
            case ParryType.NOCoolDown:
                cooldown = 0;
                break;
            case ParryType.StepCoolDown:
                cooldown = DEFAULT_STEPCOOLDOWN;
                break;
            case ParryType.KillCoolDown:
                cooldown = DEFAULT_KILLCOOLDOWN;
                break;
        }

        // The value just set becomes the bar's maximum, so the smoother restarts with current
        // equal to max.
        MAX_Cooldown = cooldown;
        smoother.Reset(cooldown, MAX_Cooldown, 25f);
    }

    protected override void Init()
    {
        base.Init();
        smoother = new ProgressBarSmoother(CooldownImg.material);
        resetCooldown();
        StartCoroutine(smoother.progressSmooth());
        // Kills made before Init do not count toward the first cooldown.
        killCooldownChecker = MainGameManager.Instance.KillCount;
    }
}
