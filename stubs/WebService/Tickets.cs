// Part of the web-service stand-in: the customer-support ticket service the client's support
// window posts to (at {ApiUrl}/support/): a ticket with its title and description, then its
// attachments and the player's system information, each posted as JSON with the account's
// bearer token. The tickets are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WebServiceStandIn
{
	/// <summary>
	/// A support ticket an account posted, with the files and system information sent for it.
	/// </summary>
	public class SupportTicket
	{
		public string Id { get; set; }

		public Guid AccountId { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// The attached files' contents by file name.
		/// </summary>
		public Dictionary<string, byte[]> Attachments { get; } = new Dictionary<string, byte[]>();

		/// <summary>
		/// The device's details as posted, by name.
		/// </summary>
		public Dictionary<string, string> SystemInfo { get; } = new Dictionary<string, string>();
	}

	public partial class WebService
	{
		/// <summary>
		/// The ticket routes: {TicketsPath}, {TicketsPath}/{id}/attachments and {TicketsPath}/{id}/systeminfo.
		/// </summary>
		public const string TicketsPath = "/support/tickets";

		private readonly List<SupportTicket> _tickets = new List<SupportTicket>();

		/// <summary>
		/// The tickets posted so far.
		/// </summary>
		public IList<SupportTicket> Tickets
		{
			get
			{
				lock (_lock)
				{
					return _tickets.ToList();
				}
			}
		}

		private Reply AnswerTicket(HttpListenerRequest request, string path)
		{
			var account = Authorize(request);
			if (account == null)
				return Error(HttpStatusCode.Unauthorized, "Authorization has been denied for this request.");

			JObject body;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = JObject.Parse(reader.ReadToEnd());

			var parts = path.Substring(TicketsPath.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return CreateTicket(account, body);

			var ticket = _tickets.SingleOrDefault(t => t.Id == parts[0] && t.AccountId == account.Id);
			if (ticket == null || parts.Length != 2)
				return Error(HttpStatusCode.NotFound, "No HTTP resource was found that matches the request URI '" + request.Url + "'.");
			if (Is(parts[1], "attachments"))
				return Attach(ticket, body);
			if (Is(parts[1], "systeminfo"))
			{
				foreach (var property in body.Properties())
					ticket.SystemInfo[property.Name] = (string)property.Value;
				return Ok(new { TicketId = ticket.Id });
			}
			return Error(HttpStatusCode.NotFound, "No HTTP resource was found that matches the request URI '" + request.Url + "'.");
		}

		private Reply CreateTicket(Account account, JObject body)
		{
			var title = (string)body["Title"];
			var description = (string)body["Description"];
			var errors = new Dictionary<string, string[]>();
			if (string.IsNullOrWhiteSpace(title))
				errors["model.Title"] = new[] { "The Title field is required." };
			if (string.IsNullOrWhiteSpace(description))
				errors["model.Description"] = new[] { "The Description field is required." };
			if (errors.Any())
				return Invalid(errors);

			var ticket = new SupportTicket { Id = (_tickets.Count + 1).ToString(), AccountId = account.Id, Title = title, Description = description };
			_tickets.Add(ticket);
			return Ok(new { TicketId = ticket.Id });
		}

		private Reply Attach(SupportTicket ticket, JObject body)
		{
			var fileName = (string)body["FileName"];
			var data = body["FileData"];
			if (string.IsNullOrEmpty(fileName) || data == null || data.Type == JTokenType.Null)
				return Invalid(new Dictionary<string, string[]> { { "model.FileData", new[] { "An attachment needs a file name and its data." } } });

			// The file's bytes come as a base64 string.
			ticket.Attachments[fileName] = Convert.FromBase64String((string)data);
			return Ok(new { TicketId = ticket.Id });
		}
	}
}
