/*
 * Shows the enemy spawner's level as UI text. The text fades in when the level changes or while
 * something stays inside its 2D trigger, and fades out otherwise. Setup is deferred to
 * MainGameManager's start callback, which finds the spawner and the Text, and Update does nothing
 * until the game is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvText : MonoBehaviour
{
    EnemySpawner spawner;
    public int lv;
    Text txt;


    bool Appear;//자연적인 증가
    bool OnMouseOverlap;

    /// <summary>
    /// Only the alpha channel is 1, so adding or subtracting this times deltaTime fades alpha at
    /// one unit per second and leaves RGB unchanged.
    /// </summary>
    Color AlphaColor = new Color(0, 0, 0, 1);
    private void Awake()
    {
        Appear = false;
        MainGameManager.Instance.addStartData(initTxt);
    }

    private void Update()
    {
        if (!MainGameManager.Instance.isRunning)
            return;
        txt.text = spawner.Level.ToString();
        if (lv != spawner.Level)
        {
            Appear = true;
            lv = spawner.Level;
        } 
        if (OnMouseOverlap || Appear)//드러내기
        {
            txt.color += AlphaColor * Time.deltaTime;

            // Reaching full alpha also ends the level-change reveal, so afterwards the text fades
            // out again unless something overlaps it.
            if (txt.color.a >= 1)
            {
                Color temp = txt.color;
                temp.a = 1;
                txt.color = temp;
                Appear = false;
            }
        }
        else
        {//지우기
            if (txt.color.a <= 0)
            {
                Color temp = txt.color;
                temp.a = 0;
                txt.color = temp;
                return;
            }

            txt.color -= AlphaColor * Time.deltaTime;

            
        }

    }
    public void initTxt()
    {
        spawner = FindObjectOfType<EnemySpawner>();
        lv = spawner.Level;
        txt = GetComponent<Text>();
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        OnMouseOverlap = true;
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        OnMouseOverlap = false;
    }
}
