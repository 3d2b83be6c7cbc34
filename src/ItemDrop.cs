/*
 * Drops at most one item per enable when release is called. It rolls a random value against
 * cumulative chances rebuilt from dropItemList each time the object is enabled. isDropReady limits
 * release to one drop per enable.
 */
using UnityEngine;

public class ItemDrop : MonoBehaviour, iDeathChecker
{
    public DropItem[] dropItemList;

    float[] ChanceArr;

    private void OnEnable()
    {
        isDropReady = true;
        ChanceArr = new float[dropItemList.Length];
        float tempSum = 0;


        for (int i = 0; i < dropItemList.Length; i++)
        {
            ChanceArr[i] = dropItemList[i].Chance;
            tempSum += ChanceArr[i];
        }
        // Chances are rescaled only when their sum exceeds 1. For example, 0.2 and 0.3 stay as
        // they are, leaving a 0.5 chance of no drop, while 1.0 and 1.0 become 0.5 and 0.5.
        if(tempSum > 1)
        {
            for (int i = 0; i < dropItemList.Length; i++)
            {
                ChanceArr[i] = ChanceArr[i] / tempSum;
            }
        }

        tempSum = 0;
        // This turns the chances into running totals, so 0.2 and 0.3 become 0.2 and 0.5. A roll
        // below 0.2 picks the first item, and a roll from 0.2 to 0.5 picks the second.
        for (int i = 0; i < dropItemList.Length; i++)
        {
            ChanceArr[i] += tempSum;
            tempSum = ChanceArr[i];
        }

    }
    bool isDropReady = true;
    public void release()
    {
        if (isDropReady)
        {
            GameObject tempItem = null;
            float dropRoll = Random.Range(0, 1f);
            for (int i = 0; i < dropItemList.Length; i++)
            {                
                if (dropRoll < ChanceArr[i])
                {
                    tempItem = dropItemList[i].DropObject;
                    break;
                }
            }
            // tempItem stays null when the roll is above every running total, in which case
            // nothing drops.
            if (tempItem)
            {
                tempItem = ObjectResourcesManager.Instance.getGameObject(tempItem);
                tempItem.transform.position = transform.position;
            }
            isDropReady = false;
        }
    }

}
