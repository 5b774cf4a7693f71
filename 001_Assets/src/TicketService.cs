using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>A service class for sending out a ticket object to our backend API</summary>
public class TicketService
{
    //Events
    public event Action<WWW> OnResponse;

    //Properties
    public bool IsFinished { get { return _isFinished; } }

    /// <summary>A boolean flag for whether or not we have completed the HTTP Request</summary>
    private bool _isFinished;

    //Methods
    public TicketService()
    {
        _isFinished = false;
    }

    /// <summary>A coroutine that takes a ticket model and posts an API request</summary>
    /// <param name="ticket">The ticket we want to add</param>
    /// <param name="path">The API URL path</param>
    /// <param name="token">The API token of the player</param>
    /// <param name="postAdditionalData">Delegate fucntion for posting additional Attachments and System Info</param>
    /// <returns>A classic IEnumerator</returns>
    public IEnumerator SubmitPetition(TicketRequestModel ticket, string path, string token, Action<string> postAdditionalData)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        headers.Add("Authorization", "Bearer " + token);

        string jsonData = JsonConvert.SerializeObject(ticket);
        byte[] body = Encoding.UTF8.GetBytes(jsonData);
        // The URL is {path}tickets. A successful response must contain a TicketId for the
        // follow-up posts.
        string pathToPostTo = string.Format("{0}tickets", path);

        WWW www = new WWW(pathToPostTo, body, headers);
        yield return www;

        //Record our finished state
        if (www.error == null)
        {
            // IsFinished becomes true in both branches, before the callback runs.
            _isFinished = true;
            Debug.Log("Petition successfully delivered: " + www.text);

            //After our HTTP request comes back, we call our additional action method
            TicketResponseModel ticketResponse = JsonConvert.DeserializeObject<TicketResponseModel>(www.text);
            // postAdditionalData runs before OnResponse fires, so attachments and system info are
            // started before any listener reacts to the ticket result.
            postAdditionalData(ticketResponse.TicketId);
        }
        else
        {
            _isFinished = true;
            // On failure the callback still runs, with null as the ticket id, so callers must
            // handle null.
            Debug.Log("WWW Error: " + www.error);
            //Send in a null value to signify that we failed to make a ticket
            postAdditionalData(null);
        }

        //Invoke our event
        if (OnResponse != null)
            OnResponse(www);
    }
}
