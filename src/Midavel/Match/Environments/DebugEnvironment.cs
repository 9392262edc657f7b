/*
 * A MatchEnvironment that adds no behaviour of its own.
 */
using UnityEngine;

namespace Midavel.Match.Environments {
    public class DebugEnvironment : MatchEnvironment
    {
    }
}
