/*
 * A filter tab that shows one MessageType's name and reports that type to a callback when clicked.
 * MessageWindow creates one per type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Prosper.Commons.Entities.Messages;
using TMPro;

namespace Prosper.Client.UI.Messages
{
	public class MessageFilterToggle : MonoBehaviour
	{
		public Toggle Toggle;
		public TextMeshProUGUI TextLabel;
		private Action<MessageType> _onClick;
		private MessageType _filter;

		public void OnClick()
		{
			// Does nothing until Setup has supplied a callback.
			if(_onClick != null)
			{
				_onClick(_filter);
			}
		}

		public void SelectFilter()
		{
			Toggle.isOn = true;
		}

		public void Setup(MessageType filter, Action<MessageType> callback)
		{
			_filter = filter;
			_onClick = callback;

			TextLabel.text = filter.ToString();

			Toggle.isOn = false;
		}
	}
}
