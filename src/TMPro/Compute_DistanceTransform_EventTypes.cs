/*
 * Two event kinds, with Processing at 0 and Completed at 1.
 */
namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
}
