using System.Collections.Generic;
using System.Collections.ObjectModel;
using TMPro;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Base of the in-game debug menus. Creating the menu collects the items from SetupDebugItems
    /// (again on every open when RepopulateBeforeCreate is true, otherwise only the first time)
    /// and keeps them in Items until the next collection. While open, it shows one button per item
    /// in itemContainer, from itemButtonPrefab with the item's text, and the close button.
    /// </summary>
    public abstract class DebugMenu : MonoBehaviour
    {
        public UIDefaultButton itemButtonPrefab;
        public Transform itemContainer;
        public UIDefaultButton closeButton;

        private readonly List<DebugItem> items = new List<DebugItem>();
        private readonly List<UIDefaultButton> itemButtons = new List<UIDefaultButton>();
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

        private void Awake()
        {
            closeButton.OnPressed.AddListener(CloseMenu);
            closeButton.gameObject.SetActive(false);
        }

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
            foreach (DebugItem item in items) {
                UIDefaultButton itemButton = Instantiate(itemButtonPrefab, itemContainer, false);
                TMP_Text itemText = itemButton.GetComponentInChildren<TMP_Text>();
                itemText.text = item.Text;
                itemButton.OnPressed.AddListener(() => {
                    item.Press();
                    itemText.text = item.Text;
                });
                itemButtons.Add(itemButton);
            }
            closeButton.gameObject.SetActive(true);
            OnMenuCreated();
        }

        public void CloseMenu()
        {
            if (!isOpen) {
                return;
            }

            isOpen = false;
            foreach (UIDefaultButton itemButton in itemButtons) {
                Destroy(itemButton.gameObject);
            }
            itemButtons.Clear();
            closeButton.gameObject.SetActive(false);
            OnMenuClosed();
        }
    }
}
