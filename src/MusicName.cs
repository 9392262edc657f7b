/*
 * Music tracks; NONE is -1, so MENU is 0 and GAME_OVER_WIN_BRIDGE is 7.
 */
using UnityEngine;

public enum MusicName 
{
    NONE = -1,
    MENU,
    MENU_PRE_MATCH,
    MATCH,
    TRAINING,
    CONFLICT,
    SPECIAL_SKILL,
    GAME_OVER,
    GAME_OVER_WIN_BRIDGE
}
