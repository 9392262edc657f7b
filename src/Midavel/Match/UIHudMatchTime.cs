/*
 * Shows the remaining match time as a zero-padded "MM:SS" string in a TextMeshPro label. It skips
 * the rebuild when asked to update only on change and the values are the same.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;

namespace Midavel.Match
{
    public class UIHudMatchTime : MonoBehaviour
    {
        public TextMeshProUGUI timeText;

        private int mins;
        private int seconds;

        public string TimeText {
            set {
                timeText.SetText(value);
            }
        }

        /// <summary>
        /// With onlyIfChanged true, a repeat call with the same minutes and seconds leaves the text
        /// alone. With false it always rewrites it.
        /// </summary>
        public void SetRemainTime(int mins, int seconds, bool onlyIfChanged)
        {
            if (!onlyIfChanged || this.seconds != seconds || this.mins != mins) {
                this.mins = mins;
                this.seconds = seconds;

                // Capacity 5 fits "MM:SS"; for example, (5, 7) builds "05:07" and (12, 30) builds
                // "12:30".
                StringBuilder stringBuilder = new StringBuilder(5);

                if (mins > 9) {
                    stringBuilder.Append(mins);
                } else {
                    stringBuilder.Append("0");
                    stringBuilder.Append(mins);
                }

                stringBuilder.Append(":");

                if (seconds > 9) {
                    stringBuilder.Append(seconds);
                } else {
                    stringBuilder.Append("0");
                    stringBuilder.Append(seconds);
                }

                TimeText = stringBuilder.ToString();
            }
        }
    }
}
