/*
 * Byte codes for localization packets. The only member is 1, so 0, which is the default value, has
 * no name.
 */
namespace Prosper.Commons.Localization
{
    public enum LocalizationPacketType : byte
    {
        MissionDescription = 1,
    }
}
