/*
 * A message with a type, a title and a creation time, which also offers a Destroy call.
 */
using System;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Commons.Entities.Messages;
using Prosper.GameEvents;

namespace Prosper
{
	public interface IMessage
	{
		MessageType Type { get; }
		string Title { get; }
		DateTime TimeCreated { get; }
		void Destroy();
	}
}
