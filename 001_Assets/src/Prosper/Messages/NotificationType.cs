namespace Prosper.Messages
{
	/// <summary>
	/// The kind of a notification; its value indexes the notification icons.
	/// </summary>
	public enum NotificationType
	{
		Completion,
		Discovery,
		Mission
	}
}
