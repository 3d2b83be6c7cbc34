/*
 * Each frame shows MainGameManager.Score, truncated to an integer, in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
    Text txt;

    private void Start()
    {
        txt = GetComponent<Text>();
    }
    private void Update()
    {
        txt.text = ((int)MainGameManager.Score).ToString();
    }
}
