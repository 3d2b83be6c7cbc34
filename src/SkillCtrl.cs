using UnityEngine;

/// <summary>
/// Holds a kill count and nothing else.
/// </summary>
public class SkillCtrl : MonoBehaviour
{
    public int killCount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
