using Prosper;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;

namespace Starborne.Client.Handlers
{
	/// <summary>
	/// Admin requests that build for the non-player empires.
	/// </summary>
	public static class NPCHandler
	{
		/// <summary>
		/// Asks the server to build an outpost of the type on the hex for the NPC station at
		/// stationPosition. Only sends the request; the outpost arrives with OutpostAdded.
		/// </summary>
		public static void ConstructNPCOutpost(HexIndex position, StructureType type, HexIndex stationPosition)
		{
			NetworkRelay.SendOperation(OperationCode.AdminCreateOutpost,
				new ParameterPair(ParameterCode.PositionTarget, position),
				new ParameterPair(ParameterCode.OutpostType, type),
				new ParameterPair(ParameterCode.PositionSource, stationPosition));
		}
	}
}
