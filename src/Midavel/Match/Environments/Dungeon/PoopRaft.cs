/*
 * Bobs and rocks exactly as FloatyThing does, with no extra behaviour.
 */
using Midavel.Match.Environments;
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{
    public class PoopRaft : FloatyThing
    {
    }
}
