/*
 * Fleet experience terms numbered 0 to 3. Initiate and Cadet are aliases of Novice and Seasoned.
 */
namespace Prosper
{
	public enum FleetLevelTermType
	{
	     Novice = 0,
		 Seasoned = 1,
		 Veteran =2,
		 Elite =3,
		 Initiate = Novice,
		 Cadet = Seasoned
	}
}
