/*
 * Shows a countdown while the local player is within the protection period, which ends
 * GameRules.EsaProtectionPeriod days after the player's join date. The panel is switched on or off
 * when game initialisation completes and whenever the local player is updated. Update then redraws
 * the label each frame and switches the panel off when the time runs out.
 */
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using Prosper;
using Prosper.ClientModel;
using Starborne.Client.Handlers;
using Starborne.Commons;
using System;
using TMPro;
using UnityEngine;

public class NewbieProtectionPanel : ViewElementFade
{
	[Header("NewbieProtectionPanel")]
	public TextMeshProUGUI CountDownLabel;

	/// <summary>
	/// True while the panel is switched on by Activate. Update does nothing while it is false.
	/// </summary>
	private bool _active;
	public override void OnEnable()
	{
		base.OnEnable();
		// Protection is re-evaluated when the game is initialised and on the next player update,
		// so the panel stays idle until one of them arrives.
		_active = false;
		PlayerHandler.PlayerUpdated += OnPlayerUpdated;
		GameStateManager.InitComplete += OnInitComplete;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		PlayerHandler.PlayerUpdated -= OnPlayerUpdated;
		GameStateManager.InitComplete -= OnInitComplete;
	}

	public override void Update()
	{
		base.Update();

		if(!_active) return;

		// For example, if the player joined at day D and the period is 7 days, the countdown runs
		// to D+7. The label uses the default TimeSpan format, such as "2.03:04:05" with fractional
		// seconds.
		var timeLeft = (Player.Me.DateJoined.AddDays(GameRules.EsaProtectionPeriod) - StarTime.Now);
		CountDownLabel.text = timeLeft.ToString();
		if(timeLeft <= TimeSpan.Zero)
			Deactivate();
	}

	private void OnPlayerUpdated(Player player)
	{
		// Updates about other players are ignored.
		if(player !=  Player.Me) return;
		if(Player.Me.DateJoined.AddDays(GameRules.EsaProtectionPeriod) > StarTime.Now)
			Activate();
		else
			Deactivate();
	}

	private void OnInitComplete()
	{
		OnPlayerUpdated(Player.Me);
	}

	private void Activate()
	{
		// Only activation is guarded against repeats. Deactivate calls OnToggle(false) every time
		// it runs.
		if(_active) return;
		OnToggle(true);
		_active = true;
	}

	private void Deactivate()
	{
		OnToggle(false);
		_active = false;
	}
}
