/*
 * Runs a one-second countdown on an object that survives scene loads. Each tick writes the
 * remaining seconds to ObscuredPrefs under Tag; at the end it stores 0 and destroys itself.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    public string Tag;

    public int CountDownSeconds;

    public int RemainSeconds;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator CountDownTask(int Seconds)
    {
        while (Seconds > 0)
        {
            // The decrement comes before the wait, so StartCountDown(3) stores 2 at once, then 1
            // and 0 one second apart.
            Seconds--;

            RemainSeconds = Seconds;

            ObscuredPrefs.SetInt(Tag, Seconds);

            yield return new WaitForSeconds(1f);
        }

        ObscuredPrefs.SetInt(Tag, 0);

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        ObscuredPrefs.SetInt(Tag, RemainSeconds);
    }

    public void StartCountDown(int Seconds)
    {
        StartCoroutine(CountDownTask(Seconds));
    }
}
