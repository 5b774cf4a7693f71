namespace Assets.UI_Resources.UI_Scripts.Filters {

    /// <summary>
    /// A panel whose content is filtered by a FilterControl and shown again when the filters
    /// change.
    /// </summary>
    public interface IFilterable {

        void OnFilterChanged();
    }
}
