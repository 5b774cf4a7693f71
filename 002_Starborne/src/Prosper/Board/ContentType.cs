namespace Prosper.Board
{
	public enum ContentType
	{
        Void,
        Planet,
        Resource,
        Moon,
        Star,
        Empty = Void
	}
}
