/*
 * Controls a pickup that reacts to each player step. While the player stands in its trigger, an
 * equip counter drops and the item is equipped when that counter runs out. Otherwise a life
 * counter drops and the item disappears at zero. init subscribes stepChecker_SelectProgress to
 * PlayerMovement and resets both counters and progress bars; it runs on Start and on every later
 * enable. Update copies the counters into two ProgressBarSmoother instances whose coroutines
 * animate the bar materials.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemCtrl : MonoBehaviour
{
    private const int DEFAULT_MAXEQUIPCOUNT = 8;
    private const int DEFAULT_LIFECOUNT= 25;

    public int LifeCount;
    private int equipCount;

    private bool OnPlayer;
    private int enableStep;

    [Space(10)]
    [Header("BaseStatus")]
    [Header("(0 > Value) : BaseStatus")]
    [Header("Speed\t\t: 2.8f")]
    [Header("Step\t\t: 1f")]
    [Header("DetectRadius\t: 1f")]
    [Header("DetectAngle\t: 90f")]
    [Header("---")]
    public float speed = 1;
    public float step = 1;
    public float detectRadius = 1;
    public float detectAngle = 1;

    public int OverStackBonusScore;

    public bool QuickEquip;

    [SerializeField]
    public SpriteRenderer EquipProgress;
    public SpriteRenderer LifeProgress;

    private ProgressBarSmoother EquipSmoother;
    private ProgressBarSmoother LifeSmoother;

    [Header("AttackSilhouette")]
    public GameObject attackPref;
    public int cooldown;

    public GameObject AttackPref { get => attackPref; set => attackPref = value; }
    public float Speed { get => speed; set => speed = value; }
    public float Step { get => step; set => step = value; }
    public float DetectRadius { get => detectRadius; set => detectRadius = value; }
    public float DetectAngle { get => detectAngle; set => detectAngle = value; }
    public int Cooldown { get => cooldown; set => cooldown= value; }



    public UnityEvent Tier_1_Event;
    public UnityEvent Tier_2_Event;
    public UnityEvent Tier_3_Event;

    private bool isStart = false;


    public void stepChecker_SelectProgress(int Step)
    {
        if (OnPlayer)                               //나한테 있다면
        {                               
            --equipCount;
            // The counter must go below zero, so from 8 the ninth step inside the trigger equips
            // the item.
            if (equipCount < 0)
            {
                setItem();                          // 장착
            }
        }
        else
        {
                     
            --LifeCount;
            // From DEFAULT_LIFECOUNT 25, the 25th step outside the trigger brings LifeCount to 0
            // and removes the item.
            if (LifeCount <= 0)                     // 음수면 반납
            {
                // Unsubscribing before deactivating stops a pooled, inactive item from still
                // receiving steps. StopAllCoroutines also ends both smoother loops, which init
                // starts again.
                PlayerMovement.RemoveStepChecker(stepChecker_SelectProgress);
                StopAllCoroutines();
                gameObject.SetActive(false);
            }
        }
    }

    public void Reset()
    {
        Speed = 1.4f;
        Step = 0.5f;
        DetectRadius = 1f;
        DetectAngle = 90f;
    }

    public void init()
    {
        PlayerMovement.SetStepChecker(stepChecker_SelectProgress);
        enableStep = PlayerMovement.GetPlayerStep();
        LifeCount = DEFAULT_LIFECOUNT;
        equipCount = DEFAULT_MAXEQUIPCOUNT;
        OnPlayer = false;
        LifeSmoother.Reset(LifeCount, LifeCount, 1f);
        // Both counters start equal to their maximum. The life bar is drawn inverted and eases at
        // speed 1, while the equip bar eases at speed 25.
        LifeSmoother.Inverse = true;
        EquipSmoother.Reset(equipCount, equipCount, 25f);
        StartCoroutine(EquipSmoother.progressSmooth());
        StartCoroutine(LifeSmoother.progressSmooth());
    }

    void Awake()
    {
        // The smoothers are built in Awake so they exist before Start's init resets them.
        EquipSmoother = new ProgressBarSmoother(EquipProgress.material);
        LifeSmoother = new ProgressBarSmoother(LifeProgress.material);        
    }

    void Start()
    {
        init();
        // OnEnable runs before Start on the first activation. isStart keeps init from running
        // twice then, while later re-enables from the pool still re-initialise the item.
        isStart = true;
    }

    void OnEnable()
    {
        if (isStart)
        {
            init();
        }
    }

    void Update()
    {      
        // Each smoother animates only when Temp differs from the value it last drew, so copying
        // the counters here every frame is what drives the bars.
        EquipSmoother.Temp = equipCount;
        LifeSmoother.Temp = LifeCount;
    }

    public void OnTriggerEnter(Collider other)
    {
        // QuickEquip equips the item on its first touch and is then cleared, so it fires once.
        if (QuickEquip)
        {
            QuickEquip = false;
            setItem();
        }
        // Any collider that enters the trigger marks the item as being under the player.
        OnPlayer = true;
    }

    public void OnTriggerExit(Collider other)
    {
        OnPlayer = false;
        // Leaving the trigger restores the full equip count, so equipping needs a fresh run of
        // steps inside the trigger.
        equipCount = DEFAULT_MAXEQUIPCOUNT;
    }

    public void setItem()
    {
        PlayerAttack.SetWeapon(this);
        // Same teardown as when the life count runs out, done after the item is handed to
        // PlayerAttack.
        PlayerMovement.RemoveStepChecker(stepChecker_SelectProgress);
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void setSpeed(float sp)                    =>      Speed = sp;

}
