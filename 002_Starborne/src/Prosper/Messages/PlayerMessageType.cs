/*
 * Message channels as bytes; Public and PRIVATE are other names, and GROUP is explicitly 5.
 */
using Starborne.Players;

namespace Prosper.Messages
{
	public enum PlayerMessageType : byte { Global, Private, Alliance, Confederacy, Empire, Public = Global,
 PRIVATE = Private,
 GROUP = 5 }
}
