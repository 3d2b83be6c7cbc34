using UnityEngine;

/// <summary>
/// Holds one arrow from the pool while ReadyTrigger is set and hands it off when ShotTrigger is
/// set.
/// </summary>
public class projectile : MonoBehaviour
{
    [HideInInspector]
    public bool StopTrigger = false;     // 이동 종지 트리거
    [HideInInspector]
    public bool ShotTrigger = false;     // 게임오브젝트 액션 트리거
    [HideInInspector]
    public bool ReadyTrigger = false;    // 게임오브젝트 액션 준비 트리거
    GameObject LineInstance;
    public GameObject ArrowPref;
    ArrowCtrl ArrowInstance = null;

    void Awake()
    {
    }

    void OnEnable()
    {
        ArrowInstance = null;
    }

    // Update is called once per frame
    void Update()
    {
        // ArrowInstance is null until ReadyTrigger has fetched an arrow, so R does nothing before
        // then.
        if (Input.GetKeyDown(KeyCode.R) && ArrowInstance != null)
        {
            ArrowInstance.Shot(ArrowCtrl.SHOTTYPE.DELAY);
        }

        if (ReadyTrigger && ArrowInstance == null)
        {
            ArrowInstance = ObjectResourcesManager.Instance.getGameObject(ArrowPref).GetComponent<ArrowCtrl>();
            ArrowInstance.transform.position = transform.position;
            ArrowInstance.transform.rotation = transform.rotation;
            ArrowInstance.Shot(ArrowCtrl.SHOTTYPE.TRIGGER);
        }

        if (ShotTrigger && ArrowInstance != null)
        {
            ArrowInstance.ShotTrigger = ShotTrigger;
            // Clearing the reference lets the next ReadyTrigger fetch a fresh arrow.
            ArrowInstance = null;
        }
    }

    void OnDisable()
    {
        if (ArrowInstance != null)
        {
            // An arrow still held when this object is disabled is flagged for release so it does
            // not stay with the pool forever.
            ArrowInstance.isRelease = true;
        }
        ArrowInstance = null;
    }

}
