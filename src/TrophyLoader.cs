/*
 * Writes "X n" trophy counts from GameManager.TrophiesNum into each label on enable.
 */
using TMPro;
using UnityEngine;

public class TrophyLoader : MonoBehaviour
{
    public TMP_Text[] trophiesNum;

    void OnEnable()
    {
        for(int i = 0; i < trophiesNum.Length; i++)
        {
            trophiesNum[i].text = "X " + GameManager.Instance.TrophiesNum[i];
        }
    }
}
