using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>This class represents a service call for sending over an attachment from a player</summary>
public class AttachmentService
{
    //Events

    //Properties
    public bool IsFinished { get { return _isFinished; } set { _isFinished = value; } }

    /// <summary>A boolean flag for when an HTTP POST has finished</summary>
    private bool _isFinished;

    //Methods
    public AttachmentService()
    {
        _isFinished = false;
    }

    /// <summary>
    /// A coroutine for sending a new Customer Support Attachment
    /// </summary>
    /// <param name="APIPath">The base URL to post to</param>
    /// <param name="filePath">The path to the file attachment</param>
    /// <param name="ticketId">The ID of the ticket</param>
    /// <param name="token">The player's API token</param>
    /// <returns></returns>
    public IEnumerator SendAttachment(string APIPath, string filePath, string ticketId, string token)
    {
        // The same JSON content type and bearer header are sent by all three ticket services.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        headers.Add("Authorization", "Bearer " + token);

        AttachmentModel attachment = new AttachmentModel();
        attachment.FileName = Path.GetFileName(filePath);
        // The extension keeps its leading dot, so "shot.png" yields ".png".
        attachment.FileType = Path.GetExtension(filePath);
        // The whole file is read into memory, and Newtonsoft writes this byte array as a base64
        // string in the JSON.
        attachment.FileData = File.ReadAllBytes(filePath);

        string jsonData = JsonConvert.SerializeObject(attachment);
        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        // The URL is {APIPath}tickets/{ticketId}/attachments, so APIPath must end with a slash.
        WWW www = new WWW(string.Format("{0}tickets/{1}/attachments", APIPath, ticketId), body, headers);
        // Passing a body makes WWW send a POST. The coroutine resumes when the request ends,
        // whether it succeeded or not.
        yield return www;


        if (www.error == null)
        {
            Debug.Log("File successfully delivered: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
