/*
 * Form for founding a new alliance. Setup resets the name field and disables the create button.
 * Each edit to the name then re-enables the button only when StringValidationRules accepts the
 * name. A click sends the CreateAlliance operation, and an error response writes the server's
 * message under the form.
 */
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class NewAlliancePanel : AAllianceSubPanel
	{

		#region "#BLOCK Fields"
		[Header("General")]
		public TextMeshProUGUI NewAllianceLabel;
		public TextMeshProUGUI AllianceCreationDescriptionLabel;

		[Header("Form")]
		public TextMeshProUGUI AllianceNameLabel;
		public TMP_InputField AllianceNameInput;
		public TextMeshProUGUI AllianceNameRestrictions;
		public TextMeshProUGUI ValidationErrors;
		public Button CreateButton;
		#endregion
		
		#region "#BLOCK Methods"
		public override void OnEnable()
		{
			base.OnEnable();

			NetworkRelay.AddListener(OperationCode.CreateAlliance, OnCreateAllianceResponse);
		}

		public override void OnDisable()
		{
			base.OnDisable();

			NetworkRelay.RemoveListener(OperationCode.CreateAlliance, OnCreateAllianceResponse);
		}

		public override void Setup()
		{
			AllianceCreationDescriptionLabel.text =
				"Creating an alliance will allow you to coordinate with other players.\n\n" +
				"You will be the leader of the alliance, and you will need to recruit other players to join you.";

			// The input is capped at 24 characters, the same upper bound the restriction text
			// shows.
			AllianceNameInput.characterLimit = 24;
			AllianceNameInput.text = string.Empty;
			AllianceNameRestrictions.text = string.Format("The name must be {0} to {1} characters long.", 3, 24);
			ValidationErrors.text = string.Empty;
			// The button stays disabled until OnAllianceNameInputChanged sees a valid name.
			CreateButton.interactable = false;
		}

		/// <summary>
		/// Any alliance id passed in is ignored, since a new alliance has none yet.
		/// </summary>
		public override void Setup(int allianceId)
		{
			Setup();
		}

		public void OnAllianceNameInputChanged(string input)
		{
			CreateButton.interactable = StringValidationRules.AllianceNameIsValid(input);
		}

		public void OnCreateAllianceClicked()
		{
			// Checking the button state again means a name that failed validation is never sent.
			if (CreateButton.interactable)
			{
				NetworkRelay.SendOperation(OperationCode.CreateAlliance, new ParameterPair(ParameterCode.AllianceName, AllianceNameInput.text));
			}
		}


		public void OnCreateAllianceResponse(OperationResponse response)
		{
			// Only return code 1 is handled here. It puts the server's debug message into the
			// validation error label, and other codes change nothing on this panel.
			if (response.ReturnCode == 1)
			{
				ValidationErrors.text = response.DebugMessage;
			}
		}
		#endregion
	}
}
