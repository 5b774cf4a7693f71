namespace UnityEngine.UI
{
    /// <summary>
    /// Toggle that belongs to a ToggleGroupCustom: setting group registers it there, and the
    /// group hears each time it is switched.
    /// </summary>
    public class ToggleCustom : Toggle
    {
        [SerializeField]
        private ToggleGroupCustom _group;
        private bool _listening;

        /// <summary>
        /// A copy made from a prefab keeps its group, which learns of it here.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (_group != null)
                _group.RegisterToggle(this);
        }

        public new ToggleGroupCustom group
        {
            get { return _group; }
            set
            {
                if (_group == value)
                    return;

                if (_group != null)
                    _group.UnregisterToggle(this);

                _group = value;

                if (_group != null)
                    _group.RegisterToggle(this);
            }
        }

        /// <summary>
        /// Makes the group hear every switch of this toggle; adding the listener twice is skipped.
        /// </summary>
        internal void ListenToValue()
        {
            if (_listening)
                return;

            _listening = true;
            onValueChanged.AddListener(OnValueSwitched);
        }

        private void OnValueSwitched(bool state)
        {
            if (_group != null)
                _group.OnToggleSwitched(this, state);
        }
    }
}
