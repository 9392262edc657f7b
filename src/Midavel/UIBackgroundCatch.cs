/*
 * Forwards each pointer click on this UI object to the BackgroundPressed UnityEvent, whose
 * listeners are assigned outside this class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Midavel
{
    public class UIBackgroundCatch : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent BackgroundPressed;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (BackgroundPressed != null)
            {
                BackgroundPressed.Invoke();
            }
        }
    }
}
