/*
 * Turns a finished Unity WWW request into a status code and a message. A transport error with no
 * response headers becomes the Error status with the error text. Otherwise the status comes from
 * the STATUS header, and a Bad Request also takes its message from the JSON body.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Newtonsoft.Json;

public class HttpResponse
{

    public HttpStatusCode Status;
    public string MessageText;

    public HttpResponse(WWW www)
    {
        if (www == null)
        {
            throw new InvalidOperationException("Attempting to set HttpResponse with a NULL WWW object.");
        }

        // Only an error with no headers at all returns early; an error that came with headers
        // falls through to status parsing.
        if (www.error != null && www.responseHeaders.Count == 0 && www.error.Length > 0)
        {
            Status = HttpStatusCode.Error;
            MessageText = www.error;
            return;
        }

        string strStatus = string.Empty;
        if (www.responseHeaders != null)
        {
            // Takes the first run of three digits: "HTTP/1.1 400 Bad Request" gives "400", because
            // "1.1" holds no such run. With no match, Value is empty, parsing fails and Status
            // keeps its default.
            var rx = Regex.Match(www.responseHeaders["STATUS"], "[\\d][\\d][\\d]");
            if (rx != null)
            {
                strStatus = rx.Value;
            }
        }

        short parsed;
        if (short.TryParse(strStatus, out parsed))
        {
            Status = (HttpStatusCode)parsed;
        }

        if (Status == HttpStatusCode.BadRequest)
        {
            // Empty property names cannot become XML element names, so they are renamed before the
            // JSON is converted to XML under "root".
            var jsonResult = www.text.Replace("\"\":", "\"temp\":");
            System.Xml.XmlDocument xmlDoc = null;
            try
            {
                xmlDoc = JsonConvert.DeserializeXmlNode(jsonResult, "root");
            }
            catch (JsonException)
            {
                MessageText = www.text;
            }

            if (xmlDoc != null)
            {
                // Checks the fields in this fixed order and keeps the first one found. If none is
                // present, MessageText stays null.
                if (xmlDoc.SelectSingleNode("root/error_description") != null)
                {
                    MessageText = xmlDoc.SelectSingleNode("root/error_description").InnerText;
                }
                else if (xmlDoc.SelectSingleNode("root/MessageDetail") != null)
                {
                    MessageText = xmlDoc.SelectSingleNode("root/MessageDetail").InnerText;
                }
                else if (xmlDoc.SelectSingleNode("root/ModelState") != null)
                {
                    MessageText = xmlDoc.SelectSingleNode("root/ModelState").InnerText;
                }
                else if (xmlDoc.SelectSingleNode("root/Message") != null)
                {
                    MessageText = xmlDoc.SelectSingleNode("root/Message").InnerText;
                }
            }


        }
    }
}
