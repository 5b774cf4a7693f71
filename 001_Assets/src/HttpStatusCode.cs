/// <summary>
/// The status an HttpResponse reads from a web-service answer: the three-digit code of the status
/// line, or Error when the request got no answer at all.
/// </summary>
public enum HttpStatusCode
{
    Error = -1,
    BadRequest = 400,
}
