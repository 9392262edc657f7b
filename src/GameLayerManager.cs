/*
 * Looks up the index of each named Unity layer once and turns it into a single-bit mask, so
 * collision, raycast and layer checks can use the layer without repeating the name lookup.
 */
using UnityEngine;

public static class GameLayerIds
{
    public static int character = LayerMask.NameToLayer("Character");
    public static int ball = LayerMask.NameToLayer("Ball");
    public static int goal = LayerMask.NameToLayer("Goal");
    public static int goalWall = LayerMask.NameToLayer("Goal Wall");
    public static int floor = LayerMask.NameToLayer("Floor");
    public static int wall = LayerMask.NameToLayer("Wall");
}

public static class GameLayerMask
{
    /// <summary>
    /// Each mask sets only the bit at its layer's index: a layer at index 9 gives 1 &lt;&lt; 9 =
    /// 512.
    /// </summary>
    public static LayerMask character = 1 << GameLayerIds.character;
    public static LayerMask ball = 1 << GameLayerIds.ball;
    public static LayerMask goal = 1 << GameLayerIds.goal;
    public static LayerMask goalWall = 1 << GameLayerIds.goalWall;
    public static LayerMask floor = 1 << GameLayerIds.floor;
    public static LayerMask wall = 1 << GameLayerIds.wall;
}
