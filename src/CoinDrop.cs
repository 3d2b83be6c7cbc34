/*
 * Spawns a random number of pooled coins at a position, flings each one outward, pulls it toward
 * the player once the player comes close enough, and then deactivates it. MakeCoin is the static
 * entry point. It calls GetCoin to roll the count into TempCoinCount, then ObjectMaker, which
 * reads that count and starts one CoinMove coroutine per coin. The static instance is whichever
 * CoinDrop ran Start last, so MakeCoin needs one to exist. Holding Y calls MakeCoin on every
 * frame.
 */
using System.Collections;
using UnityEngine;

public class CoinDrop : MonoBehaviour
{
    [Header("DropSetting")]
    public int DropCount_Min;
    public int DropCount_Max;
    public int DropCount_RandomMax;
    public float WeightPer;
    public float startWeight;
    public int TempCoinCount;
    [Header("ObjectSetting")]
    public GameObject coinPref;
    public float MinDistance;
    public float MaxDistance;
    public float MagnetRange;

    public float LifeTime;
    public float DiffusionTime = 0.5f;

    [Header("Debug")]
    [SerializeField]
    public int DEBUG_RNDVALUE;

    private static CoinDrop instance;

    void Start()
    {
        instance = this;
    }

    public void GetCoin()
    {
        // Example: Min 2, RandomMax 6 gives Random.Range(2, 7), so a base of 2 to 6 coins. The
        // upper bound is exclusive for ints.
        TempCoinCount = DEBUG_RNDVALUE = Random.Range(DropCount_Min, DropCount_RandomMax + 1);

        float TempWeight = Random.Range(0f, 1f);

        // Each pass adds one coin while the roll still exceeds a rising threshold. With
        // startWeight 50 and WeightPer 20, a roll of 0.8 passes x=0 (threshold 0.5) and x=1 (0.7),
        // then stops at x=2 (0.9), adding two coins. The loop also stops once the count equals
        // DropCount_Max.
        for (int x = 0; ; x++)
        {
            if(TempWeight - (startWeight *.01f + (x * WeightPer * .01f)) < 0 || DropCount_Max == TempCoinCount)
            {
                return;
            }
            ++TempCoinCount;
        }
    }

    public void ObjectMaker(Vector3 targetPos)
    {
        for (int x = 0; x < TempCoinCount; x++)
        {
            // The pool returns an already active object, so it is moved to targetPos right away.
            GameObject TempGameObject = ObjectResourcesManager.Instance.getGameObject(coinPref);
            TempGameObject.transform.position = targetPos;
            float TempDistance = Random.Range(MinDistance, MaxDistance);
            // The coroutines run on this component, so each coin's movement depends on this
            // CoinDrop staying active.
            StartCoroutine(CoinMove(TempGameObject.transform, TempDistance));
        }
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Y))
        {
            MakeCoin(this.transform);
        }
    }

    public static void MakeCoin(Transform tr)
    {
        instance.GetCoin();
        instance.ObjectMaker(tr.position);
    }

    IEnumerator CoinMove(Transform tr, float distance)
    {
        // The direction is a random horizontal heading in whole degrees from 0 to 359.
        Vector3 dir = Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward;
        
        Vector3 startPos = tr.position;                                           // 시작 위치
        Vector3 endPos = startPos + (dir * distance);                             // 도착 위치
        Rigidbody rigidbody = tr.GetComponent<Rigidbody>();                       // 물리
        
        tr.position = (startPos) + (Vector3.up * 0.5f);                           // 위치대입

        rigidbody.AddForce((dir * 25) + Vector3.up);                              // 튀기기
        // The fling gets one second. After that the coin waits up to LifeTime seconds for the
        // player to come within MagnetRange.
        yield return new WaitForSeconds(1f);        
        bool isGuide = false;
        // If the player never comes within MagnetRange, the loop ends, isGuide stays false, and
        // the coin is deactivated where it lies.
        for (float TempTime = 0; TempTime < LifeTime; TempTime += Time.deltaTime)
        {
            if(MagnetRange > Vector3.Distance(tr.position, PlayerMovement.GetPlayerPosition()))
            {
                isGuide= true;
                break;
            }
            yield return null;
        }
                                             // 이동과 동시에 수명줄이기
        float Speed = 0.5f;
        if (isGuide)
        {
            do
            {
                distance = Vector3.Distance(tr.position, PlayerMovement.GetPlayerPosition());
                Vector3 direction = PlayerMovement.GetPlayerPosition() - tr.position;
                tr.position += (direction.normalized * Speed * Time.deltaTime);
                // Speed rises by 6 per second (0.1 a frame at 60 fps), so the pull accelerates and
                // eventually catches a moving player.
                Speed += 6f * Time.deltaTime;
                yield return null;
            } while (distance > 0.1f);
            // The loop ends when the distance measured before the last step is within 0.1, so the
            // coin is snapped exactly onto the player.
            tr.position = (PlayerMovement.GetPlayerPosition());
        }
        if (tr.gameObject.activeSelf)
        {
            // Deactivating the coin lets the object pool take it back for reuse.
            tr.gameObject.SetActive(false);
        }
    }
}
