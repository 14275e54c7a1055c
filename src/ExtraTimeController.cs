/*
 * Recycles a fixed pool of ExtraTime strips ahead of the camera: once the camera's far limit plus
 * 10 passes the next start z, the front strip moves there on a random lane with a random length
 * and goes to the back of the list. resetExtraTimes parks every strip at z -2000 and restarts
 * placement at z 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraTimeController : MonoBehaviour
{
    private static ExtraTimeController _instance;
    public List<ExtraTime> extraTimes;

    public float[] lanePositions;
    private float nextExtraTimeStartingZ = 100f;

    public static ExtraTimeController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ExtraTimeController>();
            }
            return _instance;
        }
    }

    private void putExtraTimeAtZ(float startingZ, float length)
    {
        ExtraTime extraTime = extraTimes[0];
        if (!extraTime.enabled)
        {
            extraTime.enabled = true;
        }
        extraTimes.RemoveAt(0);
        extraTimes.Add(extraTime);
        // Integer Random.Range excludes its upper bound, so lanes 0 to 3 are picked and
        // lanePositions needs at least four entries.
        extraTime.transform.position = new Vector3(lanePositions[Random.Range(0, 4)], 0.02f, startingZ);
        extraTime.changeSize(length);
    }

    public void resetExtraTimes()
    {
        nextExtraTimeStartingZ = 100f;
        foreach(ExtraTime extraTime in extraTimes) {
            extraTime.transform.position = new Vector3(0f, 0f, -2000f);
            extraTime.changeSize(extraTime.length);
        }
    }

    private void Update()
    {
        if ((CameraController.instance.cameraFarLimit + 10f) > nextExtraTimeStartingZ)
        {
            float length = Random.Range(5f, 100f);
            putExtraTimeAtZ(nextExtraTimeStartingZ, length);
            // Example: a strip at z 100 of length 30 with a gap of 200 sets the next start to z
            // 330.
            nextExtraTimeStartingZ += length + Random.Range(100f, 500f);
        }
    }
}
