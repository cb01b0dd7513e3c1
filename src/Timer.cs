/*
 * Shows the time since start as minutes and seconds, rewriting the text every frame; for example,
 * 125.5 s becomes "2:05.50".
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    public Text timerText;
    private float startTime;

    void Start() 
    {
        startTime = Time.time;
    }

    void Update()
    {
        float t = Time.time - startTime;
        string mins = ((int)t / 60).ToString();
        string segm = (t % 60f).ToString("00.00");
        timerText.text = mins + ":" + segm;
    }
}
