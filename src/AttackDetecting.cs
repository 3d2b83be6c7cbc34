/*
 * Counts colliders on the layers in CollisionLayer that sit inside this object's trigger and lie
 * within DetectAngle degrees of the player's facing direction, and exposes the result as
 * InRangeCount and isInRange. OnTriggerStay fills a list during physics. FixedUpdate counts the
 * listed colliders that pass the angle test, then empties the list. Update turns the count into
 * the flag and drops colliders that have been disabled. SetRange sizes the trigger by scaling the
 * whole object.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 공격시 판정 전, 센서를 집어넣어 체크한다
/// </summary>
public class AttackDetecting : MonoBehaviour
{
    /// <summary>
    /// 해당 공격의 벡터 요소에서 되돌아온 요소를 비교함..
    /// </summary>
    public bool isInRange;
    /// <summary>
    /// 적이 사정범위 내의 개체 수        
    /// </summary>
    public int InRangeCount;
    /// <summary>
    /// 적이 사정범위 내에 있는지 판별
    /// </summary>
    [SerializeField]
    public float DetectAngle;
    /// <summary>
    /// AttackDetecting의 기본이름.
    /// </summary>
    public const string DetectName = "AttackDetective";

    public LayerMask CollisionLayer;

    private List<Collider> enemyColliderList = new List<Collider>();

    private SphereCollider sphere;

    void Awake()
    {
        // Every instance gets the same object name, DetectName.
        name = DetectName;
        sphere = GetComponent<SphereCollider>();
    }

    void Update()
    {
        // This uses the count from the last FixedUpdate, before this frame's removals below lower
        // it.
        isInRange = InRangeCount > 0;
        for (int x = 0;x < enemyColliderList.Count; x++)
        {
            if (!enemyColliderList[x].enabled)
            {
                enemyColliderList.RemoveAt(x);
                // Removing at x shifts the next collider into slot x, so x steps back to check
                // that slot again.
                x--;
                InRangeCount--;
            }
        }
    }

    void FixedUpdate()
    {
        InRangeCount = 0;
        for (int x = 0; x < enemyColliderList.Count; x++)
        {
            Vector3 PlayerDir = PlayerMovement.GetDirection();
            Vector3 EnemyDir = (enemyColliderList[x].transform.position - this.transform.position).normalized;
            float TempAngle = Vector3.Angle(PlayerDir, EnemyDir);
            // The test is strict and Vector3.Angle gives 0 to 180 degrees, so with DetectAngle 90
            // an enemy at exactly 90 degrees is not counted.
            if (DetectAngle > TempAngle)
            {
                InRangeCount++;
            }
        }
        // The list is emptied after each count, so it only ever holds colliders that OnTriggerStay
        // reported since the previous FixedUpdate.
        enemyColliderList.Clear();
    }

    /// <summary>
    /// Scaling is uniform: SetRange(3) gives a local scale of (3,3,3), which also scales the sphere
    /// collider's radius.
    /// </summary>
    public void SetRange(float range) => transform.localScale = Vector3.one * range;

    void OnTriggerStay(Collider other)
    {
        // OR-ing the collider's layer bit into the mask leaves the mask unchanged only when that
        // bit is already set. For example, a collider on layer 8 passes only if bit 256 is in
        // CollisionLayer.
        if (CollisionLayer == (CollisionLayer | (1 << other.gameObject.layer)))
        {
            enemyColliderList.Add(other);
        }
    }
}
