// Stand-in for the Photon client library's message types (ExitGames.Client.Photon), which no
// registry serves: an operation request, the server's response to it, and an event the server
// sends unasked. Parameters are keyed by one-byte codes, as the client reads them.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// An operation a peer sends: its code and its parameters.
	/// </summary>
	public class OperationRequest
	{
		public byte OperationCode;

		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
	}

	/// <summary>
	/// The server's answer to one operation. A ReturnCode of 0 means success.
	/// </summary>
	public class OperationResponse
	{
		public byte OperationCode;

		public short ReturnCode;

		public string DebugMessage;

		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		/// <summary>
		/// The parameter under the code, or null when there is none.
		/// </summary>
		public object this[byte parameterCode]
		{
			get
			{
				object value;
				Parameters.TryGetValue(parameterCode, out value);
				return value;
			}
			set { Parameters[parameterCode] = value; }
		}

		public override string ToString()
		{
			return string.Format("OperationResponse {0}: ReturnCode: {1}.", OperationCode, ReturnCode);
		}
	}

	/// <summary>
	/// An event the server sends to a peer.
	/// </summary>
	public class EventData
	{
		public byte Code;

		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		/// <summary>
		/// The parameter under the code, or null when there is none.
		/// </summary>
		public object this[byte parameterCode]
		{
			get
			{
				object value;
				Parameters.TryGetValue(parameterCode, out value);
				return value;
			}
			set { Parameters[parameterCode] = value; }
		}

		public override string ToString()
		{
			return string.Format("Event {0}.", Code);
		}
	}
}
