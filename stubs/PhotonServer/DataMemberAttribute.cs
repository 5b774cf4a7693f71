// Stand-in for the Photon server SDK's DataMemberAttribute (Photon.SocketServer.Rpc), which no
// registry serves: it marks a response property with the parameter code it travels under.
// Compiled into the library, whose response classes carry it.
using System;

namespace Photon.SocketServer.Rpc
{
	/// <summary>
	/// The parameter code a property is sent under, and whether it may be left out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class DataMemberAttribute : Attribute
	{
		public byte Code { get; set; }

		public bool IsOptional { get; set; }
	}
}
