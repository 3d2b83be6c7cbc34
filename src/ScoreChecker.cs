/*
 * Scores one attack hitbox over its active lifetime by counting the triggers it enters while
 * enabled. When it is disabled, a miss resets the combo. A hit raises the combo and adds
 * sqrt(enemy level) + sqrt(combo - 1) + (hits - 1) to the score.
 */
using UnityEngine;

public class ScoreChecker : MonoBehaviour
{
    int MultiAttack;
    bool isAttack;
    void OnEnable()
    {
        isAttack = false;
        MultiAttack = 0;
    }

    private void OnDisable()
    {
        if (!isAttack)
        {
            PlayerMovement.Combo = 0;
            return;
        }
        int enemyLv = EnemySpawner.getLevel();
        
        PlayerMovement.Combo++;
        float scoreValue = Mathf.Sqrt(enemyLv) + Mathf.Sqrt(PlayerMovement.Combo-1) + (MultiAttack-1);

        MainGameManager.Score += scoreValue;
    }
    private void OnTriggerEnter(Collider other)
    {
        isAttack = true;
        MultiAttack++;
    }
}
