/*
 * Spawns enemies from the pool on a circle around a target, and raises a level from experience
 * points. The level both unlocks more enemy types and shortens the delay between spawns. Awake
 * sorts Enemy by appear level and registers init with MainGameManager, so the component enables
 * itself when the game starts. Each enable then starts the Spawn and levelUp coroutines. AddEXP
 * feeds tempEXP, which levelUp compares against a threshold that grows in a Fibonacci-like way.
 * getLevel and AddEXP go through the static instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EnemySpawner : MonoBehaviour
{
    private const float SPAWNTIME_MINVALUE = 0.8f;
    private const float SPAWNTIME_MAXVALUE = 1.5f;
    private const float SPAWNTIME_LEVELPERVALUE = 0.01f;
    private const float SPAWNTIME_CONSTVALUE = 3.5f;

    [System.Serializable]
    public struct EnemyData{
        public GameObject EnemyObject;
        public int enemyAppearLevels;
        public int Score;
    }

    private int level = 1;
    public int Level { get => level; private set => level = value; }

    public static int getLevel() => instance.level;

    public float DEBUG_spawnDelay;

    public Transform targetTransform;
    public EnemyData[] Enemy;

    [Space(10)]
    // enemy Pool
    private Queue<EnemyController>[] SleepObject = null;

    void Reset()
    {
        Level = 1;
        targetTransform = null;
    }

    private static EnemySpawner instance;

    void Awake()
    {
        instance = this;

        SleepObject = new Queue<EnemyController>[Enemy.Length];
        for (int x = 0; x < Enemy.Length; x++)
        {
            SleepObject[x] = new Queue<EnemyController>();
        }
        var temp = new List<EnemyData>(Enemy);
        // The ascending order lets Spawn's scan stop at the first entry whose appear level is
        // above the current level.
        temp.Sort((x, y) => x.enemyAppearLevels - y.enemyAppearLevels);  // x,y가 바뀌면 -1이 되며, 이는 정렬을 반대로 함을 의미함
        Enemy = temp.ToArray();                                                // 최종 결과로 Enemy에 저장

        // init runs when MainGameManager's GameStart invokes the registered data callbacks.
        MainGameManager.Instance.addStartData(init);
    }

    private float spawnLate;

    private int spawnMaxCount;
    private int tempEnemyCount;
    
    private int tempEXP;
    
    public static void AddEXP(int Num)  => instance.tempEXP += Num;

    void init()
    {
        enabled = true;
    }

    void OnEnable()
    {
        StartCoroutine(levelUp());
        StartCoroutine(Spawn());
    }



    IEnumerator Spawn()
    {
        for (; ; )
        {
            // 대기줄 설정
            yield return new WaitUntil(() => spawnMaxCount >= tempEnemyCount);

            // 스폰한계 판정로직
            int tempIndex = 0;                                                          // level에 도달한 적의 개수
            // tempIndex ends up as the number of leading entries already unlocked. For example,
            // appear levels {1,1,3,5} at level 3 give 3.
            for (tempIndex = 0; tempIndex < Enemy.Length; tempIndex++)
            {
                if (level < Enemy[tempIndex].enemyAppearLevels)
                {
                    break;
                }
            }
            // The integer Random.Range excludes its upper bound, so the example picks index 0 to
            // 2. If no entry is unlocked, Range(0,0) returns 0 and the first entry is used.
            tempIndex = Random.Range(0, tempIndex);                                     // level에 도달한 적 랜덤 선출

            var tempSpawn = Enemy[tempIndex];                                                    // 스폰

            EnemyController eCtr = ObjectResourcesManager.Instance.GetGameObject_UnActive(tempSpawn.EnemyObject).GetComponent<EnemyController>();                              // 적 오브젝트 가져오기
            // The spawn point sits at a random yaw, at a distance of GetPlayerFeelRange on the
            // horizontal plane, around targetTransform.
            Vector3 temppos = targetTransform.position + Quaternion.Euler(Vector3.up * Random.Range(0, 360)) * (Vector3.forward * PlayerMovement.GetPlayerFeelRange());

            eCtr.EnemyInit(level, temppos);                                             // 적 오브젝트 세팅
            // EnemyInit runs while the object is still inactive, so it is placed and set up before
            // it appears.
            eCtr.gameObject.SetActive(true);                                            // 오브젝트 활성화

            // At level 1 the base is 3.5 - 0.035 = 3.465 s, scaled by 0.8 to 1.5 to give about
            // 2.77 to 5.2 s. The base falls by 0.035 s per level and reaches zero at level 100.
            // Waiting in real time keeps spawn pacing unaffected by Slow's time scale.
            spawnLate = (SPAWNTIME_CONSTVALUE - 0.035f * level) * Random.Range(SPAWNTIME_MINVALUE, SPAWNTIME_MAXVALUE);

            // 스폰딜레이 0.8 ~ 1.5배 랜덤 * 레벨에 따른 딜레이배율
            yield return new WaitForSecondsRealtime(spawnLate);
        }
    }



    IEnumerator levelUp()
    {
        // These values give experience thresholds of 3, 5, 8, 13 and so on. After each level,
        // maxExp becomes prevExp + maxExp; for example 2 + 3 = 5, then 3 + 5 = 8.
        int prevExp = 2;
        int maxExp = 3;
        int temp;
        
        // Levelling waits for the game to run, then goes on while it runs.
        yield return new WaitUntil(()=> MainGameManager.Instance.isRunning);
        
        while (MainGameManager.Instance.isRunning)
        {
            // tempEXP restarts at zero for each level, so experience earned beyond the threshold
            // does not carry over.
            tempEXP = 0;
            yield return new WaitUntil(() => maxExp <= tempEXP);
            temp = prevExp + maxExp;
            prevExp = maxExp;
            maxExp = temp;
            level++;
        }
    }
}
