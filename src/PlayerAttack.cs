/*
 * A player weapon attack with two trigger modes, PRESSUP and AUTO, chosen by keys 1 and 2 or by
 * ChangeType. In PRESSUP, Attack lowers tempCooldown while the button is held, and Update slashes
 * on release once it has reached zero; releasing the button refills it. In AUTO, each held Attack
 * call counts tempCooldown down, and at zero it refills and either slashes if the detector has a
 * target or resets the combo. The static SetWeapon works on the last awakened instance to switch
 * or stack weapons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerAttack : AttackBasic
{
    string[] AttackTypeArr = new string[2] { "PRESSUP", "AUTO" };
    int TypeIdx;
    public int tempCooldown { get; private set; }

    static PlayerAttack instance;
    [ShowOnly]
    public int Stack;

    public string AttackType//Event : currentAttackType
    {
        get
        { return attackType; }
        set {
            attackType = value;
        }
    }
    public string attackType;   
    protected override void Awake()
    {
        base.Awake();

        tempCooldown = 0;

        // SetWeapon reaches the player only through this static, so it changes whichever
        // PlayerAttack woke last.
        instance = this;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            AttackType = "AUTO";
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            AttackType = "PRESSUP";
        }

        switch (AttackType)
        {
            case "PRESSUP":
                bool KeyUp = Input.GetKeyUp(KeyCode.Mouse0);
                bool KeyDown = Input.GetKey(KeyCode.Mouse0);
                if (KeyUp && tempCooldown <= 0)
                {
                    Slash(PlayerMovement.getDirection_Quat());
                    uMove.MovementStop(animationLength * 0.5f);
                }
                // This runs after the release check, so on the release frame the slash sees the
                // charged value before it is refilled here.
                if (!KeyDown)
                {
                    tempCooldown = cooldown;
                }
                break;
        }
  
       
    }
    /// <summary>
    /// Picking up the same weapon stacks it up to 3 and fires that tier's event; a different weapon
    /// resets the stack to 1 and fires its tier 1 event.
    /// </summary>
    public static void SetWeapon(ItemCtrl NewWeapon)
    {
        //아이템 중첩 기능
        if (instance.AttackPref == NewWeapon.AttackPref)
        {
            // At a full stack, a repeat pickup only adds the item's bonus score; cooldown and
            // status are left unchanged.
            if (instance.Stack == 3)
            {
                MainGameManager.Score += NewWeapon.OverStackBonusScore;
                return;
            }

            else
            {

                // Stack normally moves from 1 to 2 or from 2 to 3 here; case 1 fires only if a
                // matching weapon arrives while Stack is still 0.
                instance.Stack++;
                switch (instance.Stack)
                {
                    case 1:
                        NewWeapon.Tier_1_Event.Invoke();
                        break;
                    case 2:
                        NewWeapon.Tier_2_Event.Invoke();
                        break;
                    case 3:
                        NewWeapon.Tier_3_Event.Invoke();
                        break;
                }
            }
        }
        else
        {
            instance.Stack = 1;
            NewWeapon.Tier_1_Event.Invoke();
            instance.AttackPref = NewWeapon.AttackPref;
            instance.cooldown = NewWeapon.cooldown;
            // Switching weapons fills tempCooldown, so the new weapon starts on a full charge
            // requirement.
            instance.tempCooldown = NewWeapon.cooldown;
            instance.setAnimationLength();
        }
        // This runs for both stacking and switching. It then pushes the item's speed, step and
        // detection values into the player status, where non-positive values fall back to the
        // base.
        instance.cooldown = NewWeapon.cooldown;
        PlayerMovement.setupItemStatus(NewWeapon.speed, NewWeapon.step, NewWeapon.DetectAngle, NewWeapon.DetectRadius);
    }
    protected override void Attack(int step)
    {
        bool KeyDown = Input.GetKey(KeyCode.Mouse0);
        bool KeyUp = Input.GetKeyUp(KeyCode.Mouse0);
        switch (AttackType)
        {
            case "PRESSUP":
                if (KeyDown)
                {
                    tempCooldown--;
                }
                break;
            case "AUTO":
            default:
                if (KeyDown)
                {

                    if (tempCooldown > 0)
                    {
                        tempCooldown--;
                    }
                    else
                    {
                        // The refill happens before the range check, so a miss also costs a full
                        // cooldown. With cooldown 3, a held button reaches a slash on every fourth
                        // call: 3, 2, 1, 0, then refill.
                        tempCooldown = cooldown;
                        if (detectObject.isInRange)
                        {
                            Slash(uMove.getPrevDirection(), animationLength * 0.5f);

                        }
                        else
                        {
                            PlayerMovement.Combo = 0;
                        }

                    }
                }
                break;
        }
    }

    public void ChangeType()//Event
    {
        TypeIdx++;
        // Wraps after the last entry, so the index alternates 0, 1, 0.
        if (TypeIdx == AttackTypeArr.Length)
            TypeIdx = 0;
        AttackType = AttackTypeArr[TypeIdx];
    }
    public void SetTypeName(Text txt) //텍스트 출력 용
    {
        txt.text = AttackType;
    }
}
