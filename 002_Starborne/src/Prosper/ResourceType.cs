/*
 * Resources numbered 0 to 3, with alias spellings. Deuterium shares Labor's value 3.
 */
namespace Prosper {
	public enum ResourceType {
		Metal = 0, Gas = 1, Crystal = 2,
		Labor = 3,
		Metals = Metal,
		METALS = Metal,
		Gases = Gas,
		GASES = Gas,
		Crystals = Crystal,
		CRYSTALS = Crystal,
		Deuterium = Labor
	}

}
