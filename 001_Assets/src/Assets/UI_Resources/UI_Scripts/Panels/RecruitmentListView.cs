/*
 * Builds and sorts a recruitment list of alliance invitations the same way as the received-invites
 * list, but instantiates RecruitmentListViewItem rows. Initialize stores the sequence, registers
 * Sort as the column callback and sorts by Name ascending; every Sort discards the existing rows
 * and rebuilds them.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class RecruitmentListView : ListView
	{
		public List<RecruitmentListViewItem> Items;

		/// <summary>
		/// Enumerated afresh on each Sort, so the rows reflect the sequence's contents at the time
		/// of sorting.
		/// </summary>
		private IEnumerable<AllianceInvitation> _invites;

		private ColumnCode _currentColumn;
		private bool _isDescending;

		public void Initialize(IEnumerable<AllianceInvitation> invites)
		{
			if (Items != null)
			{
				ClearList();
			}
			Items = new List<RecruitmentListViewItem>();

			_invites = invites;

			SetupColumns(Sort);

			Sort(ColumnCode.Name);
		}

		/// <summary>
		/// Defaults to ascending; the chosen column and direction are stored for the re-sort
		/// handlers below.
		/// </summary>
		private void Sort(ColumnCode columnCode, bool isDescending = false)
		{
			ClearList();
			Items.Clear();

			_currentColumn = columnCode;
			_isDescending = isDescending;

			IEnumerable<AllianceInvitation> sortedInvites;
			switch (columnCode)
			{
				case ColumnCode.Name:
					// Name orders by the invitee's player record and InvitedBy by the inviter's;
					// other columns keep the given order.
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
				RecruitmentListViewItem item = itemGameObject.GetComponent<RecruitmentListViewItem>();
				item.Initialize(StylingScheme, invite);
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
