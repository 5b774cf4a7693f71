using System.Runtime.CompilerServices;
using Xunit;

// The program's managers, clocks and rule tables are static, as in the game: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The class maps and wire types are registered once per process, before anything is
	/// serialized, as the game registers them before it connects; the tests share one process.
	/// </summary>
	internal static class TypeRegistration
	{
		[ModuleInitializer]
		internal static void Register()
		{
			Prosper.NetworkRelay.RegisterTypes();
		}
	}
}
