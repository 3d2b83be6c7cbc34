/*
 * Keeps the camera at a fixed offset from a target and adds a decaying random shake on top. The
 * offset is taken once in Awake from the starting positions. The static methods act on the single
 * latest instance, so they need a live camera, and a newer camera destroys the older one's
 * GameObject.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{

    static CamController ins;
    static Transform instanceTransform;
    Camera Cam;

    public Transform TargetTransform;

    Vector3 LocalPosition;
    float RecoveryValue = 2;
    float tempPower;

    public float DebugPower;
    public float debugRec;
    public bool Debugtrigger;

    public float DebugingTempRandomDis;
    
    private void Awake()
    {
        if(ins != null)
        {
            Destroy(ins.gameObject);
        }
        
        ins = this;
        instanceTransform = ins.transform;
        Cam = GetComponent<Camera>();

        NewPositioninit();
    }

    private void LateUpdate()
    {
        //Local 기준의 Position + Target position = target ->  NewPositionInit으로 구한 LocalPosition 을 각 포지션에 더해서 이동
        Vector3 AfterPosition = TargetTransform.position + LocalPosition;

        // Below 0.01 the shake is treated as finished and zeroed, so the camera sits exactly at
        // the offset.
        if (tempPower < 0.01f)
        {
            tempPower = 0;

            instanceTransform.position = AfterPosition; //안흔들리는 중
            return;
        }


        // A random yaw turns a forward vector of length tempPower, so each frame jolts the camera
        // horizontally by tempPower in a random direction.
        Vector3 RandomDist = Quaternion.Euler(Vector3.up * Random.Range(0, 360)) * (Vector3.forward * tempPower);
        
        DebugingTempRandomDis = Vector3.Distance(Vector3.zero, RandomDist);
        

        // The shake decays linearly, so Power 0.25 with RecoveryValue 2 lasts about 0.12 seconds.
        tempPower -= RecoveryValue * Time.deltaTime;


        instanceTransform.position = AfterPosition + RandomDist; //흔들리는 중
        


        
    }


    public static void NewPositioninit()
    {

        ins.LocalPosition = instanceTransform.position - ins.TargetTransform.position;
    }

    /// <summary>
    /// The three calls differ as follows: addShork stacks onto the current shake and Shork(Power)
    /// replaces it. Shork(Power, recValue) stacks and also changes the decay rate for every later
    /// shake.
    /// </summary>
    public static void addShork(float Power)
    {
        ins.tempPower += Power;
    }

    public static void Shork(float Power)
    {
        ins.tempPower = Power;
    }

    public static void Shork(float Power, float recValue)
    {
        ins.tempPower += Power;
        ins.RecoveryValue = recValue;
    }


}
