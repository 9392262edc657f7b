using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Base of the in-game debug menus. Creating the menu collects the items from SetupDebugItems
    /// (again on every open when RepopulateBeforeCreate is true, otherwise only the first time)
    /// and keeps them in Items until the next collection.
    /// </summary>
    public abstract class DebugMenu : MonoBehaviour
    {
        private readonly List<DebugItem> items = new List<DebugItem>();
        private bool isPopulated;
        private bool isOpen;

        public ReadOnlyCollection<DebugItem> Items
        {
            get { return items.AsReadOnly(); }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        protected abstract IEnumerable<DebugItem> SetupDebugItems();

        protected virtual void OnMenuCreated()
        {
        }

        protected virtual void OnMenuClosed()
        {
        }

        protected virtual bool RepopulateBeforeCreate { get { return false; } }

        /// <summary>
        /// Opening an open menu does nothing, so OnMenuCreated and OnMenuClosed always come in
        /// pairs.
        /// </summary>
        public void CreateMenu()
        {
            if (isOpen) {
                return;
            }

            if (RepopulateBeforeCreate || !isPopulated) {
                items.Clear();
                items.AddRange(SetupDebugItems());
                isPopulated = true;
            }

            isOpen = true;
            OnMenuCreated();
        }

        public void CloseMenu()
        {
            if (!isOpen) {
                return;
            }

            isOpen = false;
            OnMenuClosed();
        }
    }
}
