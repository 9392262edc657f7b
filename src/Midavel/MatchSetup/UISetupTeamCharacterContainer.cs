/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Mode;

namespace Midavel.MatchSetup
{
    public class UISetupTeamCharacterContainer : MonoBehaviour
    {
    }
}
