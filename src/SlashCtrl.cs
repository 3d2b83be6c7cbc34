/*
 * When isAnim1 is enabled in the inspector, sets the Animator's Anim1 flag on wake.
 */
using UnityEngine;

public class SlashCtrl : MonoBehaviour
{
    public bool isAnim1;
    private void Awake()
    {
        if (isAnim1)
        {
            GetComponent<Animator>().SetBool("Anim1", isAnim1);
        }
    }
    void Update()
    {
        
    }
}
