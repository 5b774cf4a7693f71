/// <summary>The body of a new support ticket, posted as JSON to {CustomerSupportPath}tickets by TicketService</summary>
public class TicketRequestModel
{
}
