using System.Collections;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool keyed by prefab. Objects return to their pool once they become inactive, without an
/// explicit release call.
/// </summary>
public class ObjectResourcesManager : MonoBehaviour
{
    // 풀링에 사용될 변수
    /// <summary>
    /// 가비지 콜렉터를 해당 <see cref="GameObject"/>의 시선에서 피하기 위해  <br/>
    /// 쓰이지 않는 <see cref="GameObject"/>를 사용하여 CPU점유율을 낮춰주는 Dictionary..<br/>
    /// <br/>
    /// 해당 <see cref="ObjectResourcesManager"/>가 시작될 때 <br/>
    /// <see cref="GameObject"/>를 필요 갯수만큼 생성 후 <br/> 
    /// <see cref="GameObject.SetActive(bool)"/>(false) 상태로 큐에 넣어놓고 <br/> 
    /// 상태를 체크한 후 다시 큐에 대입.. <br/> 
    /// 혹은 이 방식을 개선하여 사용할 수 있습니다
    /// </summary>
    private Dictionary<GameObject,Stack< GameObject>> SleepObject = new Dictionary<GameObject, Stack<GameObject>>();
    /// <summary>
    /// <see cref="GameObject.name"/>은 디버깅 시 <see cref="SleepObject"/>의 <br/>
    /// <see cref="GameObject"/> 원형으로도 사용되기에<br/> 
    /// GameObject에 이름의 요소 추가를 방지하기 위해 찾는 단계에서 만들어져야 합니다
    /// </summary>
    private List<GameObject> PrefList = new List<GameObject>();

    /// <summary>
    /// 움직이는 객체를 관리하는 List.. <br/>
    /// 쓰이는 횟수를 줄여 CPU를 절약하려 함. <br/>
    /// 실사용된 객체가 비활성화 될 시 <see cref="SleepObject"/>에 반납됩니다
    /// </summary>
    private List<GameObject> activeObject = new List<GameObject>();

    private Dictionary<GameObject , Transform> ParentTransform= new Dictionary<GameObject, Transform>();

    // 싱글톤
    private static ObjectResourcesManager ins;
    private const string ManagerPath = "ResourcesManager";
    public static ObjectResourcesManager Instance
    {
        get
        {
            if (ins == null)
            {
                ins = Instantiate((Resources.Load(ManagerPath)) as GameObject).GetComponent<ObjectResourcesManager>();
            }
            return ins;
        }
        private set
        {
            if (ins == null)
            {
                ins = value;
            }
            else
            {
                Destroy(value.gameObject);
            }
        }
    }


    public void Awake()
    {
        Instance = this;
        StartCoroutine(ActivateObjectCheck());
    }

    public GameObject GetGameObject_UnActive(GameObject pref)
    {
        GameObject TempObject;

        if (SleepObject.ContainsKey(pref))                    // 사용한 pref
        {
            if (SleepObject[pref].Count > 0)                 // 풀 갯수 
            {
                TempObject = SleepObject[pref].Pop();
            }
            else
            {
                // The per-prefab parent exists once the prefab has been seen.
                TempObject = Instantiate(pref,ParentTransform[pref]);
            }
        }
        else
        {                                                       // 처음 사용하는 pref
            PrefList.Add(pref);
            SleepObject.Add(pref, new Stack<GameObject>());
            // A named child groups instances per prefab in the hierarchy.
            GameObject temp = new GameObject(pref.name);
            temp.transform.parent = transform;
            ParentTransform.Add(pref, temp.transform);
            TempObject = Instantiate(pref, temp.transform);
        }
        // Every handed-out object is tracked so ActivateObjectCheck can reclaim it when it is
        // disabled.
        activeObject.Add(TempObject);
        return TempObject;
    }

    public GameObject getGameObject(GameObject pref) 
    {
        GameObject TempObject = GetGameObject_UnActive(pref);
        TempObject.SetActive(true);
        return TempObject;
    }

    public GameObject getGameObject(GameObject pref, float Timer) 
    {
        GameObject TempObject = getGameObject(pref);
        gObjectReleaseTimer(TempObject, Timer);
        return TempObject;
    }

    /// <summary>
    /// Finds a pooled prefab by name, else loads it from Resources; an unknown name gives null and
    /// throws.
    /// </summary>
    public GameObject getGameObject(string name)
    {
        GameObject tempPref = null;
        foreach (var item in SleepObject.Keys)
        {
            if (item.name == name)
            {
                tempPref = item;
                break;
            }
        }
        if (tempPref == null)
        {
            tempPref = Resources.Load(name) as GameObject;
        }
        return getGameObject(tempPref);        
    }

    public void gObjectReleaseTimer(GameObject targetObject, float t) 
    {
        StartCoroutine(IE_gObjectRelease(targetObject, t));
    }

    IEnumerator IE_gObjectRelease(GameObject targetObject, float t) 
    {
        while (t > 0)
        {
            // Stops if something else already disabled the object, so a reused instance is not
            // turned off later.
            if (!targetObject.gameObject.activeSelf)
                yield break;
            yield return null;
            t -= Time.deltaTime;
        }
        targetObject.SetActive(false);
    }

    /// <summary>
    /// Scans one tracked object per step; an inactive object goes back to its prefab's stack.
    /// </summary>
    IEnumerator ActivateObjectCheck()
    {
        StringBuilder sb = new StringBuilder();
        float TempTime = Time.time;
        int i = 0;
        for (; ; )
        {
            if (i < activeObject.Count)
            {
                if (activeObject[i].gameObject.activeSelf == false)
                {
                    GameObject targetObj = activeObject[i].gameObject;
                    sb = new StringBuilder(targetObj.name);
                    sb.Replace("(Clone)", "");
                    // Maps an instance to its prefab by removing "(Clone)" from the name, so
                    // renaming instances breaks the lookup.
                    GameObject temp = PrefList.Find(x => x.name == sb.ToString());
                    SleepObject[temp].Push(targetObj);
                    activeObject.RemoveAt(i);
                }
                else
                    i++;
            }
            else
            {
                i = 0;
            }
            // Yields only when realtime has advanced, so several objects can be checked within one
            // frame.
            if (TempTime != Time.realtimeSinceStartup)
            {
                TempTime = Time.realtimeSinceStartup;
                yield return null;
            }
        }
    }
}
