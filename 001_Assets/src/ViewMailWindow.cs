/*
 * Displays one opened message. Setup(AbstractMessage) picks an overload by the message's runtime
 * type, and each overload builds the title, sender and body text and decides whether Reply is
 * offered. The header caption names the kind of message. ReplyToMessage hands the stored message
 * to the create-mail dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.UI_Resources.UI_Scripts;
using Assets.Code.Components.Interface;

using Prosper.Commons.Entities.Messages;

[RequireComponent(typeof(PanelHeader))]
public class ViewMailWindow : ViewElementFade
{
    private AbstractMessage _mail;

    [Header("Header")]
    public TextMeshProUGUI TitleLabel;
    public TextMeshProUGUI SenderLabel;

    [Header("Body")]
    public TextMeshProUGUI MessageContentLabel;
    public ScrollRect ScrollView;

    [Header("Footer")]
    public Button ReplyButton;

    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);
        this.PanelHeader.SetupHeader("Message");
    }

    public void Setup(AbstractMessage mail)
    {
        // The scroll position resets to the top before anything else, even for null.
        ScrollView.verticalNormalizedPosition = 1f;

		_mail = mail;

		// Null leaves the labels from the previous message in place.
		if(_mail == null)
		{
			return;
		}

        // The types are checked in this order and the first match wins. A type matching none keeps
        // the previous labels and caption.
        if (_mail is MailMessage)
        {
            Setup(_mail as MailMessage);
            PanelHeader.HeaderText("Message");
        }
        else if (_mail is CombatReportMessage)
        {
            Setup(_mail as CombatReportMessage);
            PanelHeader.HeaderText("Combat Report");
        }
        else if (_mail is ReconReportMessage)
        {
            Setup(_mail as ReconReportMessage);
            PanelHeader.HeaderText("Recon Report");
        }
        else if (_mail is SpyReport && !(_mail is ReconReportMessage))
        {
            Setup(_mail as SpyReport);
            PanelHeader.HeaderText("Spy Report");
        }
        else if (_mail is SabotageReport)
        {
            Setup(_mail as SabotageReport);
            PanelHeader.HeaderText($"Sabotage Report");
        }
    }

    public void Setup(MailMessage mail)
	{
		Setup(mail.TitleVerbose, mail.SenderName, mail.Content);
        // Reply is hidden for mail whose sender is exactly "System".
        ReplyButton.gameObject.SetActive(!mail.SenderName.Equals("System"));
    }

    public void Setup(CombatReportMessage combatReport)
    {
        string reportString = Reports.CombatReport(combatReport);

        // Blank lines separate the summary from the detail section.
        reportString += "\n\n\n\n\n";

        reportString += Reports.CombatDetails(combatReport, false);

        // Combat reports are shown without a title of their own; the caption set afterwards names
        // them.
        Setup(string.Empty, combatReport.SenderName, reportString);
        ReplyButton.gameObject.SetActive(false);
    }

    public void Setup(ReconReportMessage reconReport)
    {
		string reportString = Reports.ReconReport(reconReport);

        Setup(string.Empty, reconReport.SenderName, reportString);
        ReplyButton.gameObject.SetActive(false);
    }

    public void Setup(SpyReport spyReport)
    {
        string reportString = Reports.SpyReport(spyReport);

        Setup(spyReport.Title, spyReport.SenderName, reportString);
        ReplyButton.gameObject.SetActive(false);
    }

    public void Setup(SabotageReport sabotageReport)
    {
        string reportString = Reports.SabotageReport(sabotageReport);

        Setup(sabotageReport.GetStringHeader(), sabotageReport.SenderName, reportString);
        ReplyButton.gameObject.SetActive(false);
    }

    public void Setup(string title, string sender, string messageContent)
    {
        // Only the title goes through LocalizeKeys; the sender and body are shown as given.
        TitleLabel.text = title.LocalizeKeys();
        SenderLabel.text = $" {sender}";
        MessageContentLabel.text = messageContent;
    }

	public void ReplyToMessage()
	{
		// For report types the cast yields null, but their Reply button is hidden.
		UI_PanelManager.Instance.ToggleCreateMailDialog(_mail as MailMessage);
	}
}
