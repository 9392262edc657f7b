// Stand-in for the Universal Media Player plug-in's player component: logs Play and Stop; no media is played.
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
    public void Play()
    {
        Debug.Log("UniversalMediaPlayer.Play: " + name);
    }

    public void Stop()
    {
        Debug.Log("UniversalMediaPlayer.Stop: " + name);
    }
}
