/*
 * Pages through the player's message headers with the server. Show and the filter tabs request
 * page 0 of a filter, and the paging buttons request neighbouring pages. The
 * MessageCollectionRequest response, handled by OnPageLoaded, sets the shown headers, filter, page
 * and page count before redrawing, so filter and page change only when that response arrives.
 * Headers pushed by MessageHeaderHandler are merged into page 0 locally, and removals re-request
 * the current page. A MessageRead response opens the mail dialog and marks the row read.
 * MessageType.System acts as the unfiltered view throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ExitGames.Client.Photon;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using UnityEngine.Assertions;
using Prosper.Commons.Entities.Messages;
using Prosper.Messages;
using DravaRix;

namespace Prosper.Client.UI.Messages
{
	[RequireComponent(typeof(PanelHeader))]
	public class MessageWindow : ViewElementFade
	{
		[Header("Message Window")]
		public GameObject PageSelector;
		public TextMeshProUGUI PageNumberDisplay;
		public Button NextPageButton;
		public Button PrevPageButton;
		[SerializeField]
		public MessageType CurrentFilter;
		public List<MessageHeader> Headers = new List<MessageHeader>();
		public RectTransform Container;
		public GameObject ItemPrefab;
		public GameObject NoMessagesPanel;
		public TextMeshProUGUI NoMessagesText;
		public int ItemsPerPage = 18;
		public MessageFilterToggle FilterToggle;
		
		private int _currentPage;
		private List<MessageFilterToggle> _filterToggles = new List<MessageFilterToggle>();
		private int TotalPages { get; set; }

		public override void Awake()
		{
			base.Awake();

			CurrentFilter = MessageType.System;
			_currentPage = 0;

			// Creates one tab per enum value, cloned from the FilterToggle template beside it, and
			// then hides the template. UpdateControls indexes this list by (int)CurrentFilter, so
			// that lookup only lines up when the values run 0, 1, 2… with no gaps.
			foreach(MessageType type in Enum.GetValues(typeof(MessageType)))
			{
				MessageFilterToggle toggle = Instantiate(FilterToggle.gameObject).GetComponent<MessageFilterToggle>();
				toggle.transform.SetParent(FilterToggle.transform.parent, false);
				toggle.Setup(type, SelectFilter);
				_filterToggles.Add(toggle);
			}

			FilterToggle.gameObject.SetActive(false);
		}

		public override void OnEnable()
		{
			base.OnEnable();

			MessageHeaderHandler.MessageHeadersAdded += OnMessagesReceived;
			MessageHeaderHandler.MessageHeadersRemoved += OnMessagesRemoved;
			NetworkRelay.AddListener(OperationCode.MessageRead, OnMessageRead);
			NetworkRelay.AddListener(OperationCode.MessageCollectionRequest, OnPageLoaded);
		}

		public override void OnDisable()
		{
			base.OnDisable();

			MessageHeaderHandler.MessageHeadersAdded -= OnMessagesReceived;
			MessageHeaderHandler.MessageHeadersRemoved -= OnMessagesRemoved;
			NetworkRelay.RemoveListener(OperationCode.MessageRead, OnMessageRead);
			NetworkRelay.RemoveListener(OperationCode.MessageCollectionRequest, OnPageLoaded);
			// Rows are rebuilt on each Refresh, so they are dropped while the window is hidden.
			ClearExistingItems();
		}

		public override void Init(AViewElement parent = null)
		{
			base.Init(parent);
			PanelHeader.SetupHeader("Messages");
		}

		public override void Show(int index = 0)
		{
			base.Show(index);
			LoadFilter(MessageType.System);
		}

        private void OnMessagesReceived(MessageHeader[] messageHeaders)
		{
			// Only page 0 is patched, and only the newest ItemsPerPage headers by date are kept.
			// For example, 18 shown plus 2 new drops the 2 oldest. TotalPages is not updated here.
			if (_currentPage == 0)
			{
				if (CurrentFilter == MessageType.System)
				{
					Headers.AddRange(messageHeaders);
					Headers = Headers.OrderByDescending(m => m.Date).Take(ItemsPerPage).ToList();
					Refresh();
				}
				else if (messageHeaders.Any(m => m.Type == CurrentFilter))
				{
					Headers.AddRange(messageHeaders.Where(m => m.Type == CurrentFilter));
					Headers = Headers.OrderByDescending(m => m.Date).Take(ItemsPerPage).ToList();
					Refresh();
				}
			}
		}

        private void OnMessagesRemoved(MessageHeader[] messageHeaders)
        {
            if(CurrentFilter == MessageType.System || messageHeaders.Any(m => m.Type == CurrentFilter))
            {
                // Re-fetches the current page from the server rather than removing rows locally.
                LoadPage(_currentPage);
            }
        }

		private void UpdateControls()
		{
			if(TotalPages <= 1)
			{
				PageSelector.SetActive(false);
			}
			else
			{
				PageSelector.SetActive(true);
				PrevPageButton.interactable = _currentPage > 0;
				NextPageButton.interactable = _currentPage < TotalPages - 1;
				// Shown 1-based: _currentPage 2 of 3 reads "3 | 3", and Next is disabled because 2
				// < 2 fails.
				PageNumberDisplay.text = string.Format("{0} | {1}", _currentPage + 1, TotalPages);
			}
			_filterToggles[(int)CurrentFilter].SelectFilter();
		}

		public void ClearExistingItems()
		{
			// Destroy is deferred to the end of the frame, so the children stay in the container
			// while it is iterated.
			foreach(Transform existingItem in Container)
			{
				Destroy(existingItem.gameObject);
			}
		}

		public void ShowNextPage()
		{
			if(_currentPage + 1 >= TotalPages)
			{
				return;
			}

			LoadPage(_currentPage + 1);
		}

		public void ShowPrevPage()
		{
			if(_currentPage - 1 < 0)
			{
				return;
			}

			LoadPage(_currentPage - 1);
		}

		private void SelectFilter(MessageType filter)
		{
			// Clicking the active tab sends no request.
			if(CurrentFilter == filter)
			{
				return;
			}

			LoadFilter(filter);
		}

		private void OnMessageRead(OperationResponse response)
		{
			// This is the answer to the request sent by MessageItem.ReadMessage.
			AbstractMessage message = response.Parameters.Get<AbstractMessage>(ParameterCode.MessageContent);

			UI_PanelManager.Instance.ToggleViewMailDialog(message);

			// Marks the local copy read so the redraw dims its row. A message not on the current
			// page is still shown in the dialog.
			MessageHeader local = Headers.FirstOrDefault(h => h.Id.Equals(message.Id));
			
			if(local != null)
			{
				local.Read = true;
			}

			if (CurrentFilter == MessageType.System || CurrentFilter == message.Type)
			{
				Refresh();
			}
		}

        private void Refresh()
        {
            ClearExistingItems();
            
            foreach (MessageHeader item in Headers)
            {
                GameObject newMailItemGameObject = Instantiate(ItemPrefab);
                // The prefab instance is parented without keeping its world position, so it lays
                // out in the container.
                newMailItemGameObject.SetActive(true);

                MessageItem messageItem = newMailItemGameObject.GetComponent<MessageItem>();
                messageItem.Setup(item);
                messageItem.transform.SetParent(Container, false);
            }

		    if (Headers.Any())
		    {
                NoMessagesPanel.SetActive(false);
                Container.gameObject.SetActive(true);
            }
		    else
		    {
                Container.gameObject.SetActive(false);
                NoMessagesPanel.SetActive(true);
                // For System the filter name is left out, giving "You have no messages".
                NoMessagesText.text = $"You have no{(CurrentFilter != MessageType.System ? $" {CurrentFilter.ToString().SplitCamelCase()}" : string.Empty)} messages";
            }

            // Redrawing the list also hides the new-mail indicator.
            MessageWarning.Instance.Toggle(false);
        }

		private void OnPageLoaded(OperationResponse response)
		{
			// The response carries the filter and page actually served, and these replace the
			// local state.
			Headers = response.Parameters.Get<MessageHeader[]>(ParameterCode.MessageHeaders).ToList();
			CurrentFilter = (MessageType) response.Parameters.Get<byte>(ParameterCode.MessageFilter);
			_currentPage = response.Parameters.Get<int>(ParameterCode.MessagePage);
			TotalPages = response.Parameters.Get<int>(ParameterCode.TotalPages);
			UpdateControls();
			Refresh();
		}

		private void LoadPage(int page)
		{
			// Keeps the current filter; only the page changes.
			NetworkRelay.SendOperation(OperationCode.MessageCollectionRequest,
				new ParameterPair(ParameterCode.MessageFilter, CurrentFilter),
				new ParameterPair(ParameterCode.MessageAmount, ItemsPerPage),
				new ParameterPair(ParameterCode.MessagePage, page));
		}

		private void LoadFilter(MessageType filter)
		{
			// Sends the new filter at page 0. CurrentFilter stays unchanged until OnPageLoaded
			// runs.
			NetworkRelay.SendOperation(OperationCode.MessageCollectionRequest,
				new ParameterPair(ParameterCode.MessageFilter, filter),
				new ParameterPair(ParameterCode.MessageAmount, ItemsPerPage),
				new ParameterPair(ParameterCode.MessagePage, 0));
		}
	}
}
