/*
 * Draws a line-renderer beam straight ahead of the object and, once launched, turns it into a
 * damaging box collider that grows along local forward. Shot starts the IEShot coroutine, which
 * runs three phases: a visible wind-up, an attack phase in which the line and collider extend, and
 * an after-image phase in which the line thins. The wind-up ends after SpoilerTime in DELAY mode,
 * or when ShotTrigger is set in TRIGGER mode. Setting isRelease ends the wind-up early and
 * deactivates the object with no hit, and OnDisable resets the flags so a pooled arrow can be
 * fired again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowCtrl : MonoBehaviour
{
    private BoxCollider BoxColli;
    private LineRenderer lRender;

    [HideInInspector]
    public bool StopTrigger;
    [HideInInspector]
    public bool ShotTrigger;
    [HideInInspector]
    public bool ReadyTrigger;

    bool isShot = false;
    public float StartW;
    public float Speed;//직선
    public float SpoilerTime;
    public float AttackTime;
    public float AfterImageTime;
    public Material LineMat;
    public bool isRelease;

    public enum SHOTTYPE
    {
        DELAY,
        TRIGGER
    }

    private void Awake()
    {
        BoxColli = GetComponent<BoxCollider>();
        lRender = GetComponent<LineRenderer>();
    }
    private void OnEnable()
    {
        BoxColli.enabled = false;
        lRender.enabled = false;
        isShot = false;
    }
    private void OnDisable()
    {
        isRelease = false;
        lRender.enabled = false;
        isShot = false;
        ShotTrigger = false;
    }

    /// <summary>
    /// isShot stays true for the whole run, so Shot ignores any second call until the arrow
    /// finishes or is disabled.
    /// </summary>
    IEnumerator IEShot(SHOTTYPE SType)
    {
        isShot = true;
        Debug.Log("Shot");
        float tempTime = 0;
        float length = 0;
        lRender.startWidth = 0.02f;

        float maxPos = Speed * AttackTime;
        BoxColli.enabled = false;
        lRender.enabled = true;
        lRender.SetPosition(1, Vector3.forward * maxPos);
        Color c = LineMat.color;
        c.a = 0;
        switch (SType)
        {
            case SHOTTYPE.DELAY:
                do
                {
                    // Alpha rises linearly from 0 to 1 over SpoilerTime, which telegraphs the shot
                    // before it lands.
                    c.a = tempTime / SpoilerTime;
                    if(c.a> 1) 
                    {
                        c.a=1;
                    }
                    lRender.startColor = c;
                    lRender.endColor = c;

                    tempTime += Time.deltaTime;
                    yield return null;
                } while (tempTime < SpoilerTime && !isRelease);
                

                break;
            case SHOTTYPE.TRIGGER:
                do
                {
                    // Alpha closes a deltaTime*5 share of its remaining gap to 1 each frame; at 60
                    // fps that is about 8% a frame. It can only overshoot when deltaTime is above
                    // 0.2, which the clamp covers.
                    c.a += (1 - c.a) * (Time.deltaTime*5);
                    Debug.Log(c.a);
                    if (c.a > 1)
                    {
                        c.a = 1;
                    }
                    lRender.startColor = c;
                    lRender.endColor = c;
                    yield return null;
                } while (!ShotTrigger && !isRelease);
                ReadyTrigger = false;
                break;


        }
        c.a = 1;
        lRender.startColor = c;
        lRender.endColor = c;
        // A release during wind-up never enables the collider, and OnDisable clears isRelease for
        // the next use.
        if (isRelease)
        {
            gameObject.SetActive(false);
            yield break;
        }

        tempTime = 0;
        BoxColli.enabled = true;
        Vector3 BoxSize = new Vector3(0.1f, 0.1f, 0);
        while(tempTime < AttackTime)
        {
            // Width shrinks linearly from 1.2×StartW to 0.2×StartW across AttackTime.
            lRender.startWidth = StartW * (1.2f - (tempTime / AttackTime));
            // The beam starts at 10% of full reach and grows by Speed per second. The collider is
            // 0.8 of that length and is centred halfway along it, so it stays inside the drawn
            // line.
            float tempPos = length + maxPos * 0.1f;
            lRender.SetPosition(1, Vector3.forward * tempPos);
            BoxSize.z = tempPos*0.8f;
            BoxColli.size = BoxSize;
            BoxColli.center = Vector3.forward * tempPos / 2;
            length += Speed * Time.deltaTime;

            tempTime += Time.deltaTime;
            yield return null;
        }
        BoxColli.enabled = false;

        tempTime = 0;

        while(tempTime < AfterImageTime)
        {
            // Width falls linearly and reaches zero as tempTime reaches AfterImageTime.
            lRender.startWidth = StartW*0.2f*(AfterImageTime-tempTime);
            yield return null;
            tempTime += Time.deltaTime;
        }

        lRender.enabled = false;
        isShot = false;
        ShotTrigger = false;
        gameObject.SetActive(false);

    }

    

    public void Shot(SHOTTYPE type)
    {
        
        if (isShot) return;
        isShot = true;
        lRender.startWidth = StartW;
        StartCoroutine(IEShot(type));



    }

}
