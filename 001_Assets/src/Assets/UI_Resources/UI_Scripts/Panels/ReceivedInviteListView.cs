/*
 * Builds and sorts the rows of a list of alliance invitations. Initialize stores the invitations,
 * registers Sort as the column callback and sorts by Name; each Sort destroys the current rows and
 * instantiates one ReceivedInviteListViewItem per invitation in the chosen order.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using ExitGames.Client.Photon;
using Prosper;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class ReceivedInviteListView : ListView
	{
		public List<ReceivedInviteListViewItem> Items;

		private IEnumerable<AllianceInvitation> _invites;

		private ColumnCode _currentColumn;
		private bool _isDescending;

		public override void OnEnable()
		{
			base.OnEnable();
		}

		public override void OnDisable()
		{
			base.OnDisable();
		}

		public void Initialize(IEnumerable<AllianceInvitation> invites)
		{
			// Items is null before the first call, so existing rows are cleared only when the list
			// is initialized again.
			if (Items != null)
			{
				ClearList();
			}
			Items = new List<ReceivedInviteListViewItem>();

			// The sequence is kept and enumerated again on every Sort, so a lazy query passed in
			// is re-run each time.
			_invites = invites;

			SetupColumns(Sort);

			Sort(ColumnCode.Name);
		}

		private void Sort(ColumnCode columnCode, bool isDescending = false)
		{
			ClearList();
			Items.Clear();

			// The column and direction are remembered so that the refresh handlers below re-sort
			// the same way.
			_currentColumn = columnCode;
			_isDescending = isDescending;

			IEnumerable<AllianceInvitation> sortedInvites;
			switch (columnCode)
			{
				case ColumnCode.Name:
					// Name orders by the invitee's player record and InvitedBy by the inviter's;
					// any other column keeps the input order.
					sortedInvites = isDescending ?
						_invites.OrderByDescending(i => PlayerHandler.Instance.GetById(i.InviteeId)) :
						_invites.OrderBy(i => PlayerHandler.Instance.GetById(i.InviteeId));
					break;
				case ColumnCode.InvitedBy:
					sortedInvites = isDescending ?
						_invites.OrderByDescending(i => PlayerHandler.Instance.GetById(i.InviterId)) :
						_invites.OrderBy(i => PlayerHandler.Instance.GetById(i.InviterId));
					break;
				default:
					sortedInvites = _invites;
					break;
			}

			foreach (AllianceInvitation invite in sortedInvites)
			{
				GameObject itemGameObject =
					Instantiate(StylingScheme.ListViewItem);
				ReceivedInviteListViewItem item = itemGameObject.GetComponent<ReceivedInviteListViewItem>();
				item.Initialize(StylingScheme, invite);
				// Parenting with worldPositionStays false lets the row take the list group's
				// layout instead of keeping its spawn transform.
				itemGameObject.transform.SetParent(ListGroup.transform, false);
				Items.Add(item);
			}
		}

		private void AllianceInvitationHandler_InvitationRemoved(AllianceInvitation allianceInvitation)
		{
			Sort(_currentColumn, _isDescending);
		}

		private void AllianceInvitationHandler_InvitationAdded(AllianceInvitation obj)
		{
			Sort(_currentColumn, _isDescending);
		}
	}
}
