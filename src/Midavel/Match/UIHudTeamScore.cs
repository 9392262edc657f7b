/*
 * Forwards a team's score and name strings to two TextMeshPro labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Midavel.Match
{
    public class UIHudTeamScore : MonoBehaviour
    {
        public TextMeshProUGUI scoreText;
        public TextMeshProUGUI nameText;

        public string ScoreText {
            set {
                scoreText.SetText(value);
            }
        }

        public string NameText {
            set {
                nameText.SetText(value);
            }
        }
    }
}
