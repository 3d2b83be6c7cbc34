/*
 * Player movement built on UnitMovement, plus a status struct for weapon-dependent values. Update
 * reads the joystick as a flat XZ direction and ramps MovementAcc toward 1 while pressed and
 * toward 0 when released. Both speed and footstep length scale with MovementAcc and with
 * SpeedLevel, and reaching 0 stops motion and lays a final footprint. Static getters expose the
 * last awakened instance to other scripts, and setupItemStatus rebuilds the status from an item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public struct PLAYERSTATUS
{
    public float speed;
    public float footStep;
    public float detectRange;
    public float detectAngle;
    
    public PLAYERSTATUS(float _speed, float _footStep, float _detectRange, float _detectAngle)
    {
        speed = _speed;
        footStep = _footStep;
        detectAngle = _detectAngle;
        detectRange = _detectRange;
    }
    /// <summary>
    /// Fills any non-positive field from baseStatus, so an item with speed 0 keeps the base 2.8.
    /// </summary>
    public PLAYERSTATUS Checkminus(PLAYERSTATUS baseStatus)
    {
        speed = speed > 0 ? speed : baseStatus.speed;
        footStep = footStep > 0 ? footStep : baseStatus.footStep;
        detectAngle = detectAngle > 0 ? detectAngle : baseStatus.detectAngle;
        detectRange = detectRange > 0 ? detectRange : baseStatus.detectRange;
        return this;
    }
}

public class PlayerMovement : UnitMovement
{
    public PLAYERSTATUS TempStatus;
    public const int MAXLEVEL = 10;
    
    /// <summary>
    /// Base values in constructor order: speed 2.8, step 1, detect range 1, detect angle 90.
    /// </summary>
    private PLAYERSTATUS BASESTATUS = new PLAYERSTATUS(2.8f, 1, 1, 90);

    float initSpeed;
    float initStep;
    public int SpeedLevel { get; private set; }

    Vector3 movementDir = Vector3.zero;
    bool isMove;
    float MovementAcc;
    const float AccValue = 1;
    bool pressKey;
    /// <summary>
    /// 적과 접하였을 때 적의 공격을 유도하는 범위
    /// </summary>
    public float FeelRange { get; private set; }
    public Joystick joyStick;


    public static int Combo { get; set; }
    [ShowOnly]
    public int DebugOnly_ItemStack;


    AttackDetecting detectObject;

    /// <summary>
    /// All static getters and setters below read this one field, so they serve only the most
    /// recently awakened player.
    /// </summary>
    private static PlayerMovement instance { get; set; }

    protected override void Awake()
    {

        instance = this;
        base.Awake();
        FeelRange = 8;
        detectObject = GetComponentInChildren<AttackDetecting>();
        TempStatus = BASESTATUS;
        SetupStatus();
        // Collisions with objects on the EnemyAttack layer count as deadly for the player.
        DeadLayer = LayerMask.NameToLayer("EnemyAttack");
    }
    public void SpeedUp(int Level)
    {
        // Capped at MAXLEVEL 10, which in Update gives +100% speed and +50% step length.
        SpeedLevel += Level;
        if (SpeedLevel > MAXLEVEL)
            SpeedLevel = MAXLEVEL;
    }
    void Update()
    {
        int Desc = -1;

        if (joyStick.isPress)
        {
            // Joystick y maps to world z, and normalizing makes speed independent of how far the
            // stick is pushed.
            movementDir = new Vector3(joyStick.Direction.x, 0, joyStick.Direction.y).normalized;
            isMove = true;
            Desc = 1;
        }
        pressKey = Desc == 1;
        if (!isMove)
        {
            return;
        }

        // Desc is +1 while pressed and -1 otherwise, so it takes one second from rest to full
        // speed and one second to stop.
        MovementAcc += AccValue * Time.deltaTime * Desc;

        if (MovementAcc > AccValue)
        {
            MovementAcc = AccValue;
        }
        if (MovementAcc < 0)
        {
            MovementAcc = 0;
            isMove = false;
            // A footprint is laid and a step counted where the unit comes to rest.
            stepCounting();
        }

        // For example, speed 2.8, SpeedLevel 5 and MovementAcc 0.5 give (2.8 + 1.4) * 0.5 = 2.1.
        moveSpeed = (initSpeed + initSpeed * (SpeedLevel * 0.1f)) * MovementAcc;
        // Step length is half at a standstill and full at top acceleration, and setstepDistance
        // keeps it at least 0.05.
        setstepDistance((initStep + initStep * (SpeedLevel * 0.05f)) * (0.5f + (MovementAcc * 0.5f)));


        CharacterMove(movementDir);
        
    }

    public override void DeadCollsion()
    {
        
        base.DeadCollsion();
        // The scene reloads 0.25 s later only when no invulnerability counter is active.
        if(ImperviousCount == 0)
        StartCoroutine(Restart());
    }

    IEnumerator Restart()
    {
        yield return new WaitForSeconds(0.25f);
        MainGameManager.Instance.ReloadScene();
    }

    public void SetupStatus()
    {
        initSpeed = TempStatus.speed;
        initStep = TempStatus.footStep;
        detectObject.SetRange(TempStatus.detectRange);
        detectObject.DetectAngle = TempStatus.detectAngle;
    }
    public void setMovementSpeed(float speed)
    {
        initSpeed = speed;
    }

    public void setMovementStepRange(float stepRange)
    {
        initStep = stepRange;
    }

    void setStatus()
    {
        initSpeed = TempStatus.speed;
        initStep = TempStatus.footStep;
        detectObject.SetRange(TempStatus.detectRange);
        detectObject.DetectAngle = TempStatus.detectAngle;
    }

    public static bool GetisAttack()
    {
        return instance.isAttack;
    }

    public static Vector3 GetDirection()
    {
        return instance.movementDir;
    }
    public static Quaternion getDirection_Quat()
    {
        // Gives the signed yaw of the move direction from +Z. Vector3.Angle is unsigned, so x < 0
        // flips the sign; direction (-1,0,0) gives -90 degrees.
        return Quaternion.Euler(Vector3.up * (Vector3.Angle(Vector3.forward, instance.movementDir) * (instance.movementDir.x >= 0 ? 1 : -1)));
    }
    public static bool GetPressKey()
    {
        return instance.pressKey;
    }

    public static bool GetisMove()
    {
        return instance.isMove;
    }
    public static Vector3 GetPlayerPosition()
    {
        return instance.characterTr.position;
    }
    public static float GetPlayerFeelRange()
    {
        return instance.FeelRange;
    }
    public static int GetPlayerStep()
    {
        return instance.stepCount;
    }
    public static void SetStepChecker(delegateStepChecker stepChecker)
    {
        instance.addStepChecker(stepChecker);
    }
    public static void RemoveStepChecker(delegateStepChecker stepChecker)
    {
        instance.removeStepChecker(stepChecker);
    }

    public static void setupItemStatus (float speed, float footStep, float detectAngle, float detectRange)
    {
        // The constructor takes range before angle, while this method's parameters list angle
        // before range; the call reorders them to match.
        instance.TempStatus = new PLAYERSTATUS(speed, footStep, detectRange, detectAngle);
        instance.TempStatus = instance.TempStatus.Checkminus(instance.BASESTATUS);
        instance.setStatus();
        return;
        
    }
}
