namespace Google2u
{
    /// <summary>
    /// One row of the Localization table: its key and its text in the table's one language
    /// column, English ("en").
    /// </summary>
    public class LocalizationRow : IGoogle2uRow
    {
        public readonly string Key;
        public readonly string En;

        public LocalizationRow(string key, string en)
        {
            Key = key;
            En = en;
        }

        /// <summary>
        /// The text of the column named language; empty for a column the table does not have.
        /// </summary>
        public string GetStringData(string language)
        {
            return language == "en" ? En : string.Empty;
        }
    }
}
