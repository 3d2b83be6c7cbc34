using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Eases a material's "_Progress" value toward 1 - Temp/Max and then waits for Temp to change.
/// Reset must set Max before progressSmooth starts. When Max is 0, the bar is simply set full.
/// </summary>
public class ProgressBarSmoother
{
    public bool Inverse { get; set; }

    private int Max;
    private Material targetMaterial;
    public int Temp;
    public float Speed;
    public ProgressBarSmoother(Material mat)
    {
        targetMaterial = mat;
    }

    public void Reset(int temp , int max, float speed)
    {
        Temp = temp;
        Max = max;
        Speed = speed;
    }

    public IEnumerator progressSmooth()
    {
        int PrevCD = Temp;
        for (; ; )
        {
            if (Max == 0)
            {
                targetMaterial.SetFloat("_Progress", 1);
            }
            else
            {
                Debug.Log(PrevCD);
                Debug.Log(Temp);
                // For example, Max 8 and Temp 6 give 1 - 0.75 = 0.25.
                float cdFloat = 1 - PrevCD / (float)Max;                           // Cooldown 0~1 실수로 반전
                float Distance = 1f;
                while (Distance > 0.01)
                {
                    Distance = Mathf.Abs(cdFloat - (1 - Temp / (float)Max));
                    // Each frame the bar closes a Time.deltaTime * Speed share of the remaining
                    // gap, about 0.42 at speed 25 and 60 fps. It stops once the gap is under 0.01.
                    cdFloat = Mathf.Lerp(cdFloat, 1 - Temp / (float)Max, Time.deltaTime * Speed);
                    // Inverse flips the drawn value, so a counter falling from max draws a bar
                    // that shrinks from full.
                    targetMaterial.SetFloat("_Progress", (Inverse) ? 1 - cdFloat : cdFloat);
                    yield return null;
                }

                cdFloat = 1 - Temp / (float)Max;
            }
            PrevCD = Temp;
            // The first pass draws the bar at once; each later one waits for Temp to change.
            yield return new WaitUntil(() => Temp != PrevCD);                               // 최신화 됐는지 검증
        }
    }

}
