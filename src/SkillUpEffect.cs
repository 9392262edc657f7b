/*
 * Removes its object once more than durationTime seconds of frame time have passed, three by
 * default.
 */
using Midavel;
using UnityEngine;

public class SkillUpEffect : MonoBehaviour
{
    public float passedTime = 0f;
    public float durationTime = 3f;

    // Update is called once per frame
    void Update()
    {
        passedTime += Time.deltaTime;

        // The comparison is strictly greater and checked once per frame, so the object lives
        // slightly past durationTime.
        if (passedTime > durationTime)
        {
            Destroy(gameObject);
        }
    }
}
