/*
 * Parses ClientConfig.Version into a Version when the class is first used.
 */
using System;

namespace Starborne.Client.Assets.Code
{
    public static class ClientVersion
    {
        public static Version Version = new Version(ClientConfig.Version);
    }
}
