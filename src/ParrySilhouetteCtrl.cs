/*
 * Silhouette variant that keeps itself at the position of a ParryCtrl found on uCtrl, and copies
 * its isTiming flag into that controller's ParryTiming each frame. The controller is cleared on
 * disable and looked up again on the first Update after that.
 */
using UnityEngine;

public class ParrySilhouetteCtrl : SilhouetteCtrl
{
    public ParryCtrl pCtrl;

    /// <summary>
    /// 외부 변수를 만져야 하기에 스냅즈 실행시간을 알아야함
    /// </summary>
    public bool isTiming = false;

    protected override void OnDisable()
    {
        base.OnDisable();
        pCtrl = null;
    }

    protected override void Update()
    {
        if(pCtrl == null)
        {
            pCtrl = uCtrl.GetComponent<ParryCtrl>();
        }
        transform.position = pCtrl.transform.position;
        base.Update();
        if(pCtrl != null)
        {
            pCtrl.ParryTiming = isTiming;
        }
    }
}
