/*
 * An update that takes effect when Apply is called.
 */
namespace Prosper.ClientObjects.UpdateBundles
{
	public interface IUpdateBundle
	{
	    void Apply();
	}
}
