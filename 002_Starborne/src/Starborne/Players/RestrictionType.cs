/*
 * Docking restrictions 0–3 as bytes, with several alias names sharing those values.
 */
namespace Starborne.Players
{
	public enum RestrictionType : byte { Anyone, ConfederatesOnly, AlliesOnly, OnlyMe, Enemy = Anyone, Neutral = ConfederatesOnly, Confederate = AlliesOnly, Allied = AlliesOnly, Fellows = OnlyMe, }
}
