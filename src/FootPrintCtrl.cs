/*
 * Places pooled footprint objects for one foot of a UnitMovement and hides them after a fixed
 * real-time lifetime. footprinting takes a print from ObjectResourcesManager, keeps the print's
 * own height and puts it under the unit, facing the unit's last step direction. It then replays
 * the animation on the previous print and queues that print with the current real time. The
 * footPrintLife coroutine runs on the unit, waits for that queue and deactivates each print 1.45 s
 * after it was queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootPrintCtrl
{
    public GameObject FootObject;
    protected Transform myTransform;
    UnitMovement movementCtrl;
    Queue<Transform> fpQueue;
    Transform fpParent;
    Queue<float> prevTimer;
    Vector3 footPrintpos;
    public GameObject prevObject { get; private set; }

    public void release()
    {
        if (prevObject)
        {
            prevObject.GetComponent<Animation>().Play();
        }
        prevObject = null;
    }

    public FootPrintCtrl(GameObject fobj, UnitMovement character)
    {
        FootObject = fobj;
        movementCtrl = character;
        myTransform = movementCtrl.transform;
        // Requires a scene object named FootPrintParent; if there is none, GameObject.Find returns
        // null and reading .transform throws.
        fpParent = GameObject.Find("FootPrintParent").transform;
        fpQueue = new Queue<Transform>();
        prevTimer = new Queue<float>();
        movementCtrl.StartCoroutine(footPrintLife());
    }

    public void footprinting(Vector3 prevDir)
    {
        Transform footPrint = ObjectResourcesManager.Instance.getGameObject(FootObject).transform;
        footPrintpos = myTransform.position;
        footPrintpos.y = footPrint.position.y;
        footPrint.position = footPrintpos;
        footPrint.rotation = movementCtrl.getPrevDirection();
        if (prevObject != null)
        {
            Animation anim = prevObject.GetComponent<Animation>();
            anim.Stop();
            anim.Play();
            // Both queues are filled together, so their heads always refer to the same print.
            fpQueue.Enqueue(prevObject.transform);
            prevTimer.Enqueue(Time.realtimeSinceStartup);
        }
        prevObject = footPrint.gameObject;
    }

    IEnumerator footPrintLife()
    {
        float FootPrintLifeTime = 1.45f;
        while (true)
        {
            yield return new WaitUntil(() => prevTimer.Count != 0);
            // Waits only for the rest of the lifetime. A print queued at 10.0 s is hidden at 11.45
            // s; a wait that is already negative finishes at once.
            yield return new WaitForSecondsRealtime(prevTimer.Peek() + FootPrintLifeTime - Time.realtimeSinceStartup);
            prevTimer.Dequeue();
            fpQueue.Dequeue().gameObject.SetActive(false);
        }
    }
}
