/*
 * Shows a countdown in the UI; while time remains it disables HandleButton and shows TimeText in
 * place of NormalText. The time lives in ObscuredPrefs under "CountDown_" plus PrefTag. A separate
 * CountDown object of that same name advances it, and because that object survives scene loads,
 * this controller only reads and formats the value each frame. Only Awake restores NormalText and
 * the button, and only when it finds the stored time at 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TimeCountDownController : MonoBehaviour
{
    public string PrefTag;

    public Button HandleButton;
    public Text NormalText;

    public Text TimeText;

    static readonly string TagPrefix = "CountDown_";

    public int CountDownDuration;

    public int RemainTime
    {
        get
        {
            // Read from prefs on every access; an unset key counts as 0.
            return ObscuredPrefs.GetInt(TagPrefix + PrefTag, 0);
        }
    }

    void Awake()
    {
        if (RemainTime == 0)
        {
            TimeText.gameObject.SetActive(false);
            NormalText.gameObject.SetActive(true);
            HandleButton.enabled = true;
        }
        else
        {
            StartCountDown(RemainTime);
        }
    }

    void LateUpdate()
    {
        // Hours are not wrapped. For example, 3725 gives "01:02:05", while 360000 gives
        // "100:00:00" because PadLeft only pads up to two digits.
        string text = string.Format("{0}:{1}:{2}",
        (RemainTime / 3600).ToString().PadLeft(2, '0'),
        (RemainTime / 60 % 60).ToString().PadLeft(2, '0'),
        (RemainTime % 60).ToString().PadLeft(2, '0'));

        TimeText.text = text;
    }

    public void StartCountDown(int Seconds)
    {
        TimeText.gameObject.SetActive(true);
        NormalText.gameObject.SetActive(false);
        HandleButton.enabled = false;

        string text = string.Format("{0}:{1}:{2}",
        (Seconds / 3600).ToString().PadLeft(2, '0'),
        (Seconds / 60 % 60).ToString().PadLeft(2, '0'),
        (Seconds % 60).ToString().PadLeft(2, '0'));

        TimeText.text = text;

        // The name lookup keeps one CountDown per key, so a call while one is running only
        // refreshes the UI.
        if (GameObject.Find(TagPrefix + PrefTag) == null)
        {
            GameObject newObj = new GameObject();

            newObj.name = TagPrefix + PrefTag;

            CountDown countDown = newObj.AddComponent<CountDown>();

            countDown.Tag = TagPrefix + PrefTag;

            countDown.StartCountDown(Seconds);
        }
    }
}
