namespace Assets.UI_Resources.UI_Scripts.Filters {

    /// <summary>
    /// One toggle of a filter group: its label and the integer value it filters by.
    /// </summary>
    public class FilterToggleEntry {

        public string Label;
        public int Value;
    }
}
