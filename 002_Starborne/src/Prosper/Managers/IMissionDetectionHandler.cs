/*
 * Decides how much of a mission a given observer can see.
 */
using Prosper.GameEvents;
using Starborne.Commons.Detection;

namespace Prosper.Managers
{
	public interface IMissionDetectionHandler
	{
		Visibility GetVisibilityOf(Player observer, Mission mission);
	}
}
