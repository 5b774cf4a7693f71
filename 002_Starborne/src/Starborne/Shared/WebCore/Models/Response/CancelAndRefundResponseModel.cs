/*
 * Outcome of a cancel-and-refund request: a success flag and a message.
 */
namespace Starborne.Shared.WebCore.Models.Response
{
    public class CancelAndRefundResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
