/*
 * Shows one alliance's profile (name, description, message of the day, leader, member count and
 * rank) and the actions the viewing player may take on it. Setup(int), or the parameterless Setup,
 * sends an AllianceProfile request. OnAllianceProfileResponse then passes the returned
 * AllianceInfo to Setup(AllianceInfo), which stores it in _allianceInfo and fills the labels, so
 * the permission properties and the button handlers depend on that response having arrived.
 * Description and MOTD edits, disband and leave go to the server through NetworkRelay, and a
 * successful edit response reloads the panel by requesting the profile again. Network listeners
 * and the color-change event are attached in OnEnable and detached in OnDisable.
 */
using System;
using Prosper.ClientObjects.Alliances;
using Prosper.Commons.Enums;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine.UI;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Assets.UI_Resources.UI_Scripts.Text;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class AllianceOverviewPanel : AAllianceSubPanel
	{
		public TextMeshProUGUI AllianceInfoLabel;

		public TextMeshProUGUI AllianceColorLabel;

		public Button AllianceColorButton;
		public Image AllianceColorImage;

		public TMP_InputField AllianceNameInputField;

		public TextMeshProUGUI AllianceDescription;

		public TextMeshProUGUI AllianceMOTDLabel;

		public TextMeshProUGUI AllianceMOTD;

		public Button DisbandButton;
		public Button LeaveButton;
		public Button EditDescriptionButton;
		public Button EditMOTDButton;

		private AllianceInfo _allianceInfo;
		/// <summary>
		/// Looks up the live Alliance in the handler by the id in _allianceInfo each time it is
		/// read; it is null until a profile has been received.
		/// </summary>
		private Alliance Alliance => _allianceInfo == null ? null : AllianceHandler.Instance.Get(_allianceInfo.Id);

		/// <summary>
		/// True only for the leader of the viewer's own alliance; the leader gets the Disband
		/// button in place of Leave.
		/// </summary>
		private bool CanDisband => IsMyAlliance && Player.Me.Id == _allianceInfo.Leader.Id;
		private bool IsMyAlliance
		{
			get
			{
				// Compares the viewer's alliance with the displayed one by id, so a viewer without
				// an alliance is never treated as a member.
				Alliance myAlliance = AllianceHandler.Instance.GetAllianceFor(Player.Me);
				return myAlliance != null && myAlliance.Id == Alliance.Id;
			}
		}
		private bool PlayerIsLeader => _allianceInfo.Leader.Id == Player.Me.Id;
		/// <summary>
		/// Editing the description needs the Promote permission and editing the MOTD needs
		/// KickPlayer, both checked on the displayed alliance.
		/// </summary>
		private bool CanEditProfile => Alliance.HasPlayerPermission(Player.Me, AllianceMemberPermission.Promote);
		private bool CanEditMotd => Alliance.HasPlayerPermission(Player.Me, AllianceMemberPermission.KickPlayer);

		public override void OnEnable()
		{
			base.OnEnable();

			// These listeners are removed in OnDisable, so responses that arrive while the panel
			// is hidden are not handled here.
			NetworkRelay.AddListener(OperationCode.AllianceProfile, OnAllianceProfileResponse);

			NetworkRelay.AddListener(OperationCode.SetAllianceDescription, OnSetAllianceDescriptionResponse);
			NetworkRelay.AddListener(OperationCode.SetAllianceMotd, OnSetAllianceMotdResponse);

			AllianceHandler.AllianceColorChanged += OnAllianceColorChanged;
		}

		public override void OnDisable()
		{
			base.OnDisable();

			NetworkRelay.RemoveListener(OperationCode.AllianceProfile, OnAllianceProfileResponse);

			NetworkRelay.RemoveListener(OperationCode.SetAllianceDescription, OnSetAllianceDescriptionResponse);
			NetworkRelay.RemoveListener(OperationCode.SetAllianceMotd, OnSetAllianceMotdResponse);

			AllianceHandler.AllianceColorChanged -= OnAllianceColorChanged;
		}

		public override void Setup()
		{
			// Falls back to the viewer's own alliance; to show any other alliance a caller must
			// use Setup(int).
			Alliance playersAlliance = Player.Me.Alliance();
			if (playersAlliance == null)
				throw new InvalidOperationException("Cannot setup AllianceOverviewPanel without being in an alliance already or passing an allianceId as a parameter");
			Setup(playersAlliance.Id);
		}

		public override void Setup(int allianceId)
		{
			// The color controls stay hidden until the profile arrives and UpdateElementVisibility
			// decides whether they apply.
			AllianceColorLabel.gameObject.SetActive(false);
			AllianceColorButton.gameObject.SetActive(false);

			// OnAllianceProfileResponse clears the loading indicator on both success and failure.
			AlliancePanelPresenter.Instance.View.SetLoading(true);
			NetworkRelay.SendOperation(OperationCode.AllianceProfile, new ParameterPair(ParameterCode.TargetAllianceId, allianceId));
		}

		public void Setup(AllianceInfo allianceInfo)
		{
			_allianceInfo = allianceInfo;

			AllianceNameInputField.text = _allianceInfo.AllianceName;
			// A missing description or MOTD shows as blank text rather than null.
			AllianceDescription.text = _allianceInfo.AllianceDescription ?? string.Empty;
			AllianceMOTD.text = _allianceInfo.Motd ?? string.Empty;
			string leaderName = _allianceInfo.Leader.Name;
			int memberCount = _allianceInfo.MemberCount;
			int rank = _allianceInfo.RankInfo.Rank;
			int totalRanks = _allianceInfo.RankInfo.TotalRanks;

			// Visibility is set only after _allianceInfo is assigned above, because the permission
			// properties it reads all depend on that field.
			UpdateElementVisibility();

			UpdateAllianceColor();
			// The leader name is wrapped as a player-profile link. For example, 25 members ranked
			// 3 of 40 gives "<link> is the Leader - 25 Members - Ranked 3/40"; AddIfMissing makes
			// sure the label carries the link helper.
			AllianceInfoLabel.text = $"{UI_LinkFormatHelper.GetPlayerProfileString(leaderName)} is the Leader - {memberCount} Members - Ranked {rank}/{totalRanks}";
			UI_TMPLinkHelper.AddIfMissing(AllianceInfoLabel);
		}

		public void UpdateAllianceColor()
		{
			// This runs only when the viewer belongs to an alliance and is viewing a different
			// one; the color shown is the one the viewer's alliance assigned to the target
			// alliance.
			Alliance playersAlliance = AllianceHandler.Instance.GetAllianceFor(Player.Me);
			if (playersAlliance != null && playersAlliance.Id != _allianceInfo.Id)
			{
				int colorId = playersAlliance.GetColorOf(_allianceInfo.Id);
				UnityEngine.Color[] colors = UIColorHandler.Instance.PoliticalAllianceColorPalette.Colors;
				// An index outside the palette, such as -1 or 8 with an eight-color palette,
				// leaves the image color unchanged.
				if (colorId >= 0 && colorId < colors.Length)
				{
					AllianceColorImage.color = UIColorHandler.Instance.PoliticalAllianceColorPalette.Colors[colorId];
				}
			}
		}

		private void UpdateElementVisibility()
		{
			Alliance playersAlliance = AllianceHandler.Instance.GetAllianceFor(Player.Me);

			// The name field is read-only in both branches below.
			AllianceNameInputField.interactable = false;

			// Outsiders see the color controls instead of the member-only items. The color button
			// can be clicked only when the viewer has an alliance and holds its Message
			// permission.
			if (!IsMyAlliance)
			{
				AllianceNameInputField.interactable = false;

				EditDescriptionButton.gameObject.SetActive(false);
				AllianceMOTD.gameObject.SetActive(false);
				AllianceMOTDLabel.gameObject.SetActive(false);
				LeaveButton.gameObject.SetActive(false);
				DisbandButton.gameObject.SetActive(false);
				EditMOTDButton.gameObject.SetActive(false);

				AllianceColorLabel.gameObject.SetActive(true);
				AllianceColorButton.gameObject.SetActive(true);
				bool canColor = (playersAlliance?.HasPlayerPermission(Player.Me, AllianceMemberPermission.Message) ?? false);
				AllianceColorButton.interactable = canColor;
			}
			else
			{
				AllianceColorLabel.gameObject.SetActive(false);
				AllianceColorButton.gameObject.SetActive(false);

				AllianceMOTD.gameObject.SetActive(true);

				// Exactly one of Leave and Disband is shown, chosen by CanDisband.
				LeaveButton.gameObject.SetActive(!CanDisband);
				DisbandButton.gameObject.SetActive(CanDisband);

				EditDescriptionButton.gameObject.SetActive(CanEditProfile);
				EditMOTDButton.gameObject.SetActive(CanEditMotd);
			}
		}

		public void RequestSetColor()
		{
			// Offers the political palette; the callback receives the chosen index and asks the
			// handler to store it for the displayed alliance, while the image refreshes through
			// the AllianceColorChanged subscription.
			GenericColorPickerDialog colorPicker = UI_PanelManager.Instance.Show<GenericColorPickerDialog>();
			UnityEngine.Color[] colorOptions = UIColorHandler.Instance.PoliticalAllianceColorPalette.Colors;
			colorPicker.Setup(
				colorOptions, 
				$"Select a color for the alliance '{_allianceInfo.AllianceName}'",
				"Confirm",
				"Cancel",
				colorId =>
				{
					AllianceHandler.Instance.RequestSetTargetAllianceColor(_allianceInfo.Id, colorId);
					}
				);
			
		}

		public void OnEditDescriptionClicked()
		{
			// Opens a text dialog prefilled with the current description; the text the player
			// confirms goes to RequestSetDescription.
			UI_PanelManager.Instance
				.ToggleGenericInputFieldDialog()
				.Setup(
					"Edit Alliance Description",
					_allianceInfo.AllianceDescription,
					512,
					TMP_InputField.ContentType.Standard,
					RequestSetDescription);
		}

		private void RequestSetDescription(string newDescription)
		{
			// The result arrives in OnSetAllianceDescriptionResponse, which reloads the panel on
			// success.
			NetworkRelay.SendOperation(OperationCode.SetAllianceDescription,
				new ParameterPair(ParameterCode.AllianceDescription, newDescription));
		}

		public void OnEditMOTDClicked()
		{
			UI_PanelManager.Instance
				.ToggleGenericInputFieldDialog()
				.Setup("Edit Message of the Day",
					_allianceInfo.Motd,
					512,
					TMP_InputField.ContentType.Standard,
					RequestSetMOTD);
		}

		private void RequestSetMOTD(string newMotd)
		{
			NetworkRelay.SendOperation(OperationCode.SetAllianceMotd, new ParameterPair(ParameterCode.AllianceMotd, newMotd));
		}

		public void OnDisbandClicked()
		{
			// The disband request is sent only after the player confirms with Yes; leaving below
			// follows the same pattern.
			UI_PanelManager.Instance
				.ToggleGenericDialog()
				.Setup("Disbanding the alliance will permanently remove it.\n\nAre you sure?", 
					"Yes",
					"No",
					RequestDisband);
		}

		private void RequestDisband()
		{
			NetworkRelay.SendOperation(OperationCode.DisbandAlliance);
		}

		public void OnLeaveClicked()
		{
			UI_PanelManager.Instance
				.ToggleGenericDialog()
				.Setup("Are you sure you want to leave this alliance?",
					"Yes",
					"No",
					RequestLeave);
		}

		private void RequestLeave()
		{
			NetworkRelay.SendOperation(OperationCode.LeaveAlliance);
		}

		private void OnAllianceColorChanged(Alliance alliance)
		{
			// Recomputes the color for the displayed alliance, whichever alliance raised the
			// event.
			UpdateAllianceColor();
		}



		private void OnAllianceProfileResponse(OperationResponse response)
		{
			// On success the whole panel is rebuilt from the returned AllianceInfo; on failure the
			// server's debug message is shown in a dialog and the previously shown data stays.
			if (response.ReturnCode == (short)GenericReturnCode.Ok)
			{
				var body = (AllianceInfo)response.Parameters.Get(ParameterCode.Body);
				Setup(body);
			}
			else
			{
				UI_PanelManager.Instance.ToggleGenericDialog()
					.Setup(response.DebugMessage, "OK", string.Empty, null, null, true, false);
			}

			AlliancePanelPresenter.Instance.View.SetLoading(false);
		}

		private void OnSetAllianceDescriptionResponse(OperationResponse response)
		{
			if (response.ReturnCode == (short)GenericReturnCode.Ok)
			{
				// Reloads through the parameterless Setup, which requests the viewer's own
				// alliance; edits are offered only on the viewer's own alliance, so that is the
				// one on display.
				Setup();
			}
			else
			{
				UI_PanelManager.Instance.ToggleGenericDialog()
					.Setup(response.DebugMessage, "OK", string.Empty, null, null, true, false);
			}
		}
			

		private void OnSetAllianceMotdResponse(OperationResponse response)
		{
			if (response.ReturnCode == (short)GenericReturnCode.Ok)
			{
				Setup();
			}
			else
			{
				UI_PanelManager.Instance.ToggleGenericDialog()
					.Setup(response.DebugMessage, "OK", string.Empty, null, null, true, false);
			}
		}
	}
}
