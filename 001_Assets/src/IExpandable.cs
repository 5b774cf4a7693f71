/// <summary>
/// Content that an ExpandableController can expand and collapse; it keeps its own state.
/// </summary>
public interface IExpandable
{
    void ToggleContent();
}
