/*
 * Counts elapsed play time in whole seconds and shows it as minutes:seconds. StartTimer runs a
 * coroutine that adds one to TotalTime and refreshes TimeText each second. StopTimer sets stopped,
 * which ends the loop at its next check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UITimer : MonoBehaviour
{
    public int TotalTime; // 已游玩的总时间（单位秒）
    public TextMeshProUGUI TimeText;

    private int mumite; // 已游玩的分钟数
    private int second; // 已游玩的秒钟数

    private bool stopped;

    public void StartTimer()
    {
        StartCoroutine(startTimer());
    }

    public void StopTimer()
    {
        stopped = true;
        StopCoroutine(startTimer());
    }

    IEnumerator startTimer()
    {
        WaitForSeconds oneSecond = new WaitForSeconds(1);
        // stopped is never cleared, so after StopTimer a later StartTimer exits immediately.
        while (!stopped)
        {
            // The first increment happens at once, so the display reads 00:01 as soon as the timer
            // starts.
            TotalTime++;
            TimeText.SetText(GetTimeStr());
            yield return oneSecond;
        }
    }

    public string GetTimeStr()
    {
        // Splits TotalTime and zero-pads each part to two digits: 75 gives 1 and 15, shown as
        // "01:15"; 605 shows "10:05". Minutes are not capped, so 6000 shows "100:00".
        mumite = TotalTime / 60;
        second = TotalTime % 60;

        string timeStr = null;

        if (mumite >= 10)
        {
            if (second >= 10)
            {
                timeStr = mumite.ToString() + ":" + second.ToString();
            }
            else
            {
                timeStr = mumite.ToString() + ":0" + second.ToString();
            }
        }
        else
        {
            if (second >= 10)
            {
                timeStr = "0" + mumite.ToString() + ":" + second.ToString();
            }
            else
            {
                timeStr = "0" + mumite.ToString() + ":0" + second.ToString();
            }
        }
        return timeStr;
    }
}
