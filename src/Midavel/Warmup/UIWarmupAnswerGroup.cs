/*
 * Pairs two answer panels and re-raises their presses as group events that carry the group and the
 * panel that was pressed. Once isAnswered is set, later presses are ignored.
 */
using Mode;
using UnityEngine;

namespace Midavel.Warmup
{
    public class UIWarmupAnswerGroup : MonoBehaviour
    {
        [SerializeField]
        GameObject container = null;

        public UIWarmupAnswer answerA;
        public UIWarmupAnswer answerB;

        public event System.Action<UIWarmupAnswerGroup, UIWarmupAnswer> AnswerAPressed;
        public event System.Action<UIWarmupAnswerGroup, UIWarmupAnswer> AnswerBPressed;

        /// <summary>
        /// Nothing in this class sets this flag. The caller has to set it after handling the first
        /// press to block the other answer.
        /// </summary>
        [System.NonSerialized]
        public bool isAnswered = false;
        void Start()
        {
            answerA.AnswerPressed += OnAnswerAPressed;
            answerB.AnswerPressed += OnAnswerBPressed;
        }
        /// <summary>
        /// Returns the sibling answer, or null when the argument belongs to neither slot in this
        /// group.
        /// </summary>
        public UIWarmupAnswer GetOtherAnswer(UIWarmupAnswer answer)
        {
            if (answer == answerA)
                return answerB;
            if (answer == answerB)
                return answerA;
            return null;
        }
        void OnAnswerAPressed()
        {
            if (!isAnswered)
            {
                AnswerAPressed.SafeInvoke(this, answerA);
            }
        }
        void OnAnswerBPressed()
        {
            if (!isAnswered)
            {
                AnswerBPressed.SafeInvoke(this, answerB);
            }
        }

        public string AnswerAText { set { answerA.AnswerText = value; } }
        public string AnswerBText { set { answerB.AnswerText = value; } }
    }
}
