// Stand-in for Unity (UI part, Selectable/Button/Toggle/ToggleGroup/ScrollRect): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        protected Selectable() { }

        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        /// <summary>
        /// Setting interactable here only stores the flag, while Unity also refreshes the
        /// selectable's visual state and deselects it if it is currently selected.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public partial class Button : Selectable
    {
        protected Button() { }
    }

    public partial class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
        public Graphic graphic;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        protected Toggle() { }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect();
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && newGroup != oldGroup && isOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            PlayEffect();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void PlayEffect()
        {
            if (graphic == null) return;
            // The graphic always switches alpha instantly here, while Unity's default Fade
            // transition fades it over 0.1 seconds when the value changes.
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }
    }

    [DisallowMultipleComponent]
    public partial class ToggleGroup : UIBehaviour
    {
        // Remembered selection: the group's hierarchy path -> the name of its toggle last switched on. A group that
        // starts again under the same path switches that toggle back on; mygui_ext.ClearToggleGroupSelection forgets all.
        private static readonly Dictionary<string, string> s_sel_map = new Dictionary<string, string>();

        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup() { }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        private string selectionKey
        {
            get
            {
                var names = new List<string>();
                for (var t = transform; t != null; t = t.parent) names.Insert(0, t.name);
                return string.Join("/", names.ToArray());
            }
        }

        protected override void Start()
        {
            string name;
            if (s_sel_map.TryGetValue(selectionKey, out name))
            {
                var toggle = m_Toggles.Find(t => t.name == name);
                if (toggle != null) toggle.isOn = true;
            }
            EnsureValidState();
            base.Start();
        }

        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            s_sel_map[selectionKey] = toggle.name;
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (m_Toggles[i] == toggle) continue;
                if (sendCallback) m_Toggles[i].isOn = false; else m_Toggles[i].SetIsOnWithoutNotify(false);
            }
        }

        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
                m_Toggles[0].isOn = true;
        }

        public bool AnyTogglesOn() { return m_Toggles.Find(x => x.isOn) != null; }
    }

    public partial class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    }
}
