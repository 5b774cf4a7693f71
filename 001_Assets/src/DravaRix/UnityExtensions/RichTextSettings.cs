namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// A tag name and the settings XStringBuilder.Append writes in place of &lt;TagName&gt; and
	/// &lt;/TagName&gt;.
	/// </summary>
	public struct RichTextSettings
	{
		public string TagName;
		public TextSettings Settings;
	}
}
