/*
 * Three scopes a card can persist at: Server (0), Champion (1) and Account (2).
 */
namespace Prosper.Attributes.Cards {
	public enum CardPermanence {
		Server,
		Champion,
		Account
	}
}
