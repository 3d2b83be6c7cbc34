/*
 * Enemy that multiplies its move speed by RushSpeedBonus when the player comes within half of
 * RushRange, checked on each step through addStepChecker. Whenever stopCount is positive in
 * Update, speed and step distance are reset to the base status and a cooldown of Cooldown steps
 * starts. No rush can start until that cooldown has run out.
 */
using UnityEngine;

public class RushEnemy : EnemyController
{
    public float RushRange;
    public int Cooldown;

    private bool isCooldown = false;
    private int tempCooldown;
    [Range(1, 10)]
    public float rushSpeedBonus;
    public float RushSpeedBonus { get => rushSpeedBonus; set => rushSpeedBonus = value; }

    protected override void Awake()
    {
        base.Awake();
        addStepChecker(RushCooldown);
    }

    protected override void Update()
    {
        base.Update();
        if (stopCount > 0)
        {
            isCooldown= true;
            // This runs on every frame with stopCount above 0, so the cooldown keeps restarting
            // until the stop ends.
            tempCooldown = Cooldown;
            moveSpeed = tempStatus.speed;
            stepDistance = tempStatus.stepRange;
        }
    }

    private bool RushActive;
    public void RushCooldown(int step)
    {
        if (isCooldown)
        {
            --tempCooldown;
            if(tempCooldown <= 0)
            {
                isCooldown = false;
                RushActive = false;
            }
        }
        else if(!RushActive &&Vector3.Distance(this.transform.position, PlayerMovement.GetPlayerPosition()) < RushRange*0.5f)
        {
            RushActive = true;
            // The boost multiplies the current speed and stays in place until a stop resets
            // moveSpeed.
            moveSpeed *= RushSpeedBonus;
        }
    }

    protected override void Release()
    {
        tempCooldown = 0;
        base.Release();
        // The flags are cleared after base.Release, so a reused enemy starts without a cooldown or
        // an active rush.
        isCooldown = false;
        RushActive = false;
    }
}
