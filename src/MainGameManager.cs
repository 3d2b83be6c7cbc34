/*
 * Game-wide singleton that holds the score, runs start-up callbacks and manages slow motion.
 * Instance instantiates the "GameManager" resource when none exists, and any later instance is
 * destroyed on Awake. Other components register through addStartData and addStartEffect.
 * GameStart, started from Start, resets the score, sets isRunning, calls the data callbacks and
 * runs the effect coroutine. Slow adds to a capped timer that TimeScaleRecovery applies as a time
 * scale of 0.2.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour
{
    public delegate void dInitData();
    public delegate IEnumerator dInitEffect();

    private dInitData InitData;
    private dInitEffect InitEffect;

    /// <summary>
    /// Coin is static, so it survives ReloadScene. getCoin increments it.
    /// </summary>
    private static int Coin;

    private float score;
    public static float Score { get => ins.score; set => ins.score = value; }
    [SerializeField]private int killCount;
    /// <summary>
    /// KillCount is an auto-property separate from killCount. Update copies it into the serialized
    /// field so the value shows in the inspector.
    /// </summary>
    public int KillCount { get; set; }
    
        
    private static MainGameManager ins;
    public static MainGameManager Instance
    {
        get
        {
            if (ins == null)
            {
                ins = Instantiate((Resources.Load(ManagerPath)) as GameObject).GetComponent<MainGameManager>();
            }
            return ins;
        }

        private set
        {
            if (ins == null)
            {
                // The first assignment wins, so the object that set ins is the one kept.
                ins = value;
            }
            else
            {
                Destroy(value.gameObject);
            }
        }
    }
    
    private const string ManagerPath = "GameManager";

    private const float MAXSLOWTIME = 0.8f;

    float ScaleChangeTimer = 0;
    const float SlowScale = 0.2f;

    public bool isRunning { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(GameStart());
        StartCoroutine(TimeScaleRecovery());
    }

    public void Update()
    {    
        killCount = KillCount;
        if (Input.GetKeyDown(KeyCode.U))
        {
            // U requests one second of slow motion, which Slow caps at MAXSLOWTIME.
            Slow(1f);
        }
    }

    public void addStartData(dInitData init)
    {
        if(InitData == null)
        {
            InitData = init;
            return;
        }
        InitData += init;
    }
    public void addStartEffect(dInitEffect init)
    {
        if(InitEffect == null)
        {
            InitEffect = init;
            return;
        }
        InitEffect += init;
    }

    public void getCoin()                   => Coin++;

    IEnumerator GameStart()
    {
        SilhouetteCtrl.resetDictionary();
        Score = 0;
        isRunning = true;
        if (InitData != null)
        {
            InitData();
        }
        if (InitEffect != null)
        {
            // A multicast delegate calls every registered method but returns only the last one's
            // IEnumerator, so only that effect coroutine is run and awaited.
            yield return StartCoroutine(InitEffect());
        }
    }

    IEnumerator TimeScaleRecovery()
    {
        for (; ; )
        {
            if (ScaleChangeTimer > 0)                                   // Slow가 사용이 됐을 때
            {
                float TempTimer = ScaleChangeTimer;                     // TimeScale에 표기될 시간을 대입
                // Clearing the timer before waiting means Slow calls made during the wait add up
                // to a new slow period that starts afterwards.
                ScaleChangeTimer = 0;
                Time.timeScale = SlowScale;                             // Scale 변경
                // The wait is in real time because scaled time runs five times slower at a scale
                // of 0.2.
                yield return new WaitForSecondsRealtime(TempTimer);     // TempTimer만큼 감속
            }
            else
            {                                                           // Slow 사용이 되지 않았을 때
                Time.timeScale = 1;
                yield return new WaitUntil(() => ScaleChangeTimer > 0); // Slow 사용을 기다림
            }
        }
    }

    public void ReloadScene()               => SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    /// <summary>
    /// 게임의 TimeScale을 <paramref name="time"/>초만큼 0.2배로 감속시킵니다
    /// </summary>
    /// <param name="time">TimeScale에 표기될 시간</param>
    public void Slow(float time)
    {        
        // Calls add up but are capped: two Slow(0.5) calls give 0.8 s, not 1.0 s.
        ScaleChangeTimer += time;

        if (ScaleChangeTimer > MAXSLOWTIME)
        {
            ScaleChangeTimer = MAXSLOWTIME;
        }
    }
}
