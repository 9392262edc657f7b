/*
 * Sound effect names; NONE is -1, so APPLY_ENHANCEMENT is 0 and TOGGLE_SWITCH is 16.
 */
using UnityEngine;

public enum SfxName 
{
    /// <summary>
    /// Inserting or reordering members shifts the integer values of those after it.
    /// </summary>
    NONE = -1,
    APPLY_ENHANCEMENT,
    BUTTON_CLICK,
    COMBO_UP,
    EARN_BRAIN,
    ERROR_MESSAGE,
    GRADE_UP_A_PLUS,
    GRADE_UP_DEFAULT,
    HIGHLIGHTED,
    IMPACT_DRY,
    IMPACT_WET,
    NOTFIY_MESSAGE,
    SELECT,
    SLIDE_IN,
    SPEND_ENHANCEMENT,
    START_GAME,
    TASK_COMPLETE,
    TOGGLE_SWITCH
}
