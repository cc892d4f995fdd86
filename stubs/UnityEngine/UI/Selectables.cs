// Stand-in for UnityEngine.UI's controls: Selectable, Button, ScrollRect, Dropdown (plain: they hold their values
// and their events work; no pointer input reaches them, the host presses a button with Button.Press).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // OnEnable/OnDisable, which src overrides, come from UIBehaviour.
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        private Image m_Image;

        // Without one set, the Image on the same object, which the editor assigns when a button is added.
        public Image image
        {
            get { return m_Image != null ? m_Image : GetComponent<Image>(); }
            set { m_Image = value; }
        }

        /// <summary>
        /// interactable, and no enabled CanvasGroup on this object or a parent has interactable off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Host-facing: a tap on the button, as a player gives it. Invokes onClick only if the button is
        /// active and enabled and IsInteractable() (a parent CanvasGroup with interactable off blocks it);
        /// returns whether it did.
        /// </summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !IsInteractable())
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        // Held as values, 0..1 per axis (vertical 1 is the top); the content is not moved.
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        // Clamped to 0..1; a change raises onValueChanged, as a moving content does in Unity.
        private void SetNormalizedPosition(Vector2 value)
        {
            Vector2 clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (clamped.x != m_NormalizedPosition.x || clamped.y != m_NormalizedPosition.y)
            {
                m_NormalizedPosition = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        // Kept within the options, as Unity does.
        public int value
        {
            get { return m_Value; }
            set { m_Value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); }
        }

        // Would open the option list; nothing is drawn.
        public void Show()
        {
        }
    }
}
