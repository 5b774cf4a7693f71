/// <summary>The answer to a posted support ticket; its id addresses the attachment and system info posts</summary>
public class TicketResponseModel
{
    /// <summary>The ID of the ticket the backend created</summary>
    public string TicketId { get; set; }
}
