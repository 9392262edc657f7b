/*
 * Gives the result screen its points label and the points icon's world position, which is where
 * flying point icons start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Common;

namespace Midavel.Training
{
    public sealed class UITrainingScoreResultsPanel : MonoBehaviour
    {
        public TextMeshProUGUI pointsText;
        public RectTransform pointsIconTransform;

        public string PointsText
        {
            set
            {
                pointsText.SetText(value);
            }
        }

        public Vector3 PointsIconPosition
        {
            get { return pointsIconTransform.position; }
        }
    }
}
