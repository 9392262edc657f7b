/*
 * Logs frame rate to the console from real time, so time scale does not affect it. Update counts
 * frames and, each half second, logs the rate for that period and stores it. After twenty samples,
 * about ten seconds, it logs their average, average frame time, minimum and maximum, then starts a
 * new batch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Midavel {
  public sealed class FPSLogger : MonoBehaviour {
    const float measurePeriod = 0.5f;
    const int fpsRecordCount = 20;

    int frameCounter = 0;
    float nextMeasurePeriod = 0f;

    private List<float> fpsHistory = new List<float>(fpsRecordCount);

    void Start () {
      Debug.Log(">> FPS LOG START <<");
      // Start sets the first deadline, so later deadlines build on it.
      nextMeasurePeriod = Time.realtimeSinceStartup + measurePeriod;
    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    void Update () {
      frameCounter++;
      if (Time.realtimeSinceStartup > nextMeasurePeriod) {
        // Rate is frames divided by the period, truncated: 31 frames in 0.5 s gives 62.
        float fps = (int)(frameCounter / measurePeriod);
        frameCounter = 0;

        // The deadline moves by a fixed step, not from now, so after one long frame the next few
        // frames each close an overdue period with few frames.
        nextMeasurePeriod = nextMeasurePeriod + measurePeriod;

        Debug.Log("FPS: " + fps);
        fpsHistory.Add(fps);
        if (fpsHistory.Count >= fpsRecordCount) {
          float averageFPS = fpsHistory.Average();
          // Milliseconds per frame from the average rate: 50 FPS gives 20 ms.
          float averageTime = (1f/averageFPS) * 1000;
          float min = fpsHistory.Min();
          float max = fpsHistory.Max();
          Debug.LogFormat(">>> FPS STATS | Avg: {0} | AvgTime: {1}ms | Min: {2} | Max: {3}", averageFPS, averageTime, min, max);
          fpsHistory.Clear();
        }
      }
    }
  }
}
