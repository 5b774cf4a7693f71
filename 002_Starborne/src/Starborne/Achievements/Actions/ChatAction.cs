/*
 * Player action carrying a ChatMessage alongside the inherited player, date and position.
 */
namespace Starborne.Achievements.Actions {
	using Commons.GameMessages.Chat;
	public class ChatAction : APlayerAction {
		public ChatMessage Message {get;set;}
	}
}
