/*
 * Drives an enemy that chases the player, and only while the player is moving or attacking. When
 * the detector reports the player in range, the chase turns into a sideways circle. EnemyInit must
 * run before use; it sets stats from Base + Grow × Level and resets collider and death state. A
 * hit on the dead layer kills the enemy once, triggering a slow-down, camera shake, experience,
 * kill count and coin drop.
 */
using System;
using UnityEngine;

public class EnemyController : UnitMovement
{
    static EnemyController EnemyCtrl;

    [Serializable]
    public struct Status
    {
        public float speed;
        public float stepRange;
        public float detectRange;

        /// <summary>
        /// The operators combine every field so Base + Grow × Level can be written in one
        /// expression.
        /// </summary>
        public static Status operator +(Status a1,Status a2)
        {
            Status st;
            st.speed = a1.speed + a2.speed;
            st.stepRange = a1.stepRange + a2.stepRange;
            st.detectRange = a1.detectRange + a2.detectRange;
            return st;
        }

        public static Status operator *(Status a1, float Scala)
        {
            Status st;
            st.speed = a1.speed * Scala;
            st.stepRange = a1.stepRange * Scala;
            st.detectRange = a1.detectRange * Scala;



            return st;
        }

    }
    [Header("EndStatus = Base + Grow * Level")]
    public Status BaseStatus;

    [Space(5)]
    public Status GrowStatus;

    protected Status tempStatus;

    bool isDead;
    Collider myCollider;
    AttackBasic attackBasic;

    AttackDetecting detectingObject;
    protected override void Awake()
    {
        base.Awake();

        // Collisions with the PlayerAttack layer are treated as deadly.
        DeadLayer = LayerMask.NameToLayer("PlayerAttack");

        attackBasic = GetComponent<AttackBasic>();

        myCollider = GetComponent<Collider>();

        detectingObject = GetComponentInChildren<AttackDetecting>();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Update()
    {
        Vector3 moveDirection = (PlayerMovement.GetPlayerPosition() - transform.position).normalized;
        
        if(detectingObject.isInRange)
        {
            // A 90° yaw makes an in-range enemy strafe around the player instead of closing in.
            moveDirection = Quaternion.Euler(0, 90, 0) * moveDirection;
        }


        if ( PlayerMovement.GetisMove() || PlayerMovement.GetisAttack())
        {
            CharacterMove(moveDirection);
        }

    }


    public override void DeadCollsion()
    {
        base.DeadCollsion();

        // The isDead guard means only the first deadly hit grants rewards, and EnemyInit clears it
        // on reuse.
        if (isDead == true) return;

        //감속시간 활성화
        MainGameManager.Instance.Slow(0.15f);
        CamController.Shork(0.25f);
        Release();
        isDead = true;
        myCollider.enabled = false;
        gameObject.SetActive(false);

        EnemySpawner.AddEXP(1);
        MainGameManager.Instance.KillCount++;
        CoinDrop.MakeCoin(transform);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Knockback pushes away from the hitting object, using that object's yaw.
        if (other.gameObject.layer == LayerMask.NameToLayer("EnemyKnockBack"))
        {
            Vector3 dir = transform.position - other.transform.position;
            Knockback(dir, other.transform.rotation.eulerAngles.y);
        }


    }



    

    public void EnemyInit(int Level, Vector3 StartPosition)
    {
        stopCount = 0;
        myCollider.enabled= true;
        isDead = false;
        // For example, base speed 2 plus grow speed 0.5 at Level 4 gives speed 4, and the same sum
        // applies to step range and detect range.
        tempStatus = BaseStatus + GrowStatus * Level;
        transform.position = StartPosition;
        moveSpeed = tempStatus.speed;
        stepDistance = tempStatus.stepRange;
        attackBasic.detectObject.SetRange(tempStatus.detectRange);
    }
}
