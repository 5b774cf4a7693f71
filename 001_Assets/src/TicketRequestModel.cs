/// <summary>The body of a new support ticket, posted as JSON to {CustomerSupportPath}tickets by TicketService</summary>
public class TicketRequestModel
{
    /// <summary>The ticket's title, as the player typed it</summary>
    public string Title { get; set; }

    /// <summary>The player's description of the problem</summary>
    public string Description { get; set; }
}
