/// <summary>A file attached to a support ticket, posted as JSON to tickets/{id}/attachments</summary>
public class AttachmentModel
{
    /// <summary>The file's name without its folder</summary>
    public string FileName { get; set; }

    /// <summary>The file's extension, leading dot included</summary>
    public string FileType { get; set; }

    /// <summary>The file's contents; JSON carries them as a base64 string</summary>
    public byte[] FileData { get; set; }
}
