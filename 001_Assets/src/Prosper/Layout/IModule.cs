namespace Prosper.Layout
{
	/// <summary>
	/// A piece of a panel that shows one value: setting Data redraws the piece for it.
	/// </summary>
	public interface IModule<T>
	{
		T Data { get; set; }
	}
}
