/*
 * Keeps an attack object and its owning unit together. While active, it pulls the unit onto
 * PositionSet; otherwise it can follow the unit itself. It switches itself off when the unit's
 * cancelCount is raised. Each instance registers itself on Awake in a static dictionary keyed by
 * its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// 보조함수 클래스
/// 현재는 공격의 위치 조정에만 사용됨
/// 하지만, 추후 다른 무기로의 확장을 고려하여
/// 원하는 곳으로 이동 시킬 수 있도록 함.
/// </summary>
public class SilhouetteCtrl : MonoBehaviour
{
    public static Dictionary<GameObject, SilhouetteCtrl> instanceDic;
    public static void resetDictionary()
    {
        if(instanceDic == null)
        {
            instanceDic = new Dictionary<GameObject, SilhouetteCtrl>();
        }
        else
        {
            instanceDic.Clear();
        }
    }
    private void Awake()
    {
        if (instanceDic == null)
        {
            instanceDic = new Dictionary<GameObject, SilhouetteCtrl>();
        }

        // Add throws on a duplicate key, so resetDictionary has to clear stale entries before the
        // same objects wake again.
        instanceDic.Add(gameObject, this);
    }
    public bool isAttack = true;

    public UnitMovement uCtrl;
    public Transform PositionSet;
    public bool Move2UnitPosition;


    protected virtual void OnDisable()// Event
    {
        uCtrl = null;
    }
    protected virtual void Update()
    {
        if (uCtrl != null && uCtrl.cancelCount > 0 && isAttack)
        {
            gameObject.SetActive(false);
        }
        // After the cancel above deactivates the object, activeSelf is false in the same frame, so
        // the follow branch below can still move it once.
        if (gameObject.activeSelf && uCtrl != null && PositionSet != null)
        {
            uCtrl.transform.position = PositionSet.position;
        }
        else if (Move2UnitPosition && uCtrl != null)
        {
            transform.position = uCtrl.transform.position;
        }
    }
}
