using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{
    public interface ITextElement
    {
        Material sharedMaterial { get; }


        /// <summary>
        /// Called with the canvas update phase that the rebuild is running in.
        /// </summary>
        void Rebuild(CanvasUpdate update);

        /// <summary>
        /// The instance ID of the text element.
        /// </summary>
        /// <returns>Instance ID</returns>
        int GetInstanceID();
    }
}
