/*
 * Shows the stance picker. On awake, each stance button is filled with rates from the battle data,
 * and on open the player's current stance is highlighted. A click asks the socket to change
 * stance, and only a successful result moves the highlight and closes the main collider; without a
 * socket, the change applies at once.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;

public class Ingame_Stance : Ingame_Panel<Ingame_Stance> {

	public List<CharacterStanceButton> stanceButtons;

	private CharacterStance selectedStance;

	public Ingame_Stance() : base() { }

	protected override void _Awake () {
		SetOption(Options.Closable);
		InitProperties();
	}

	protected override void OnOpen () {
		selectedStance = Ingame.inst.player.fieldCharacter.characterStance;
		SetStance(selectedStance);
	}

	private void InitProperties() {
		// Each button's own stance value, cast to int, is the key into the battle stance data.
		foreach(var stanceButton in stanceButtons) {
			var stanceData = GameDB.battle.GetStanceData((int)stanceButton.stance);
			stanceButton.SetDesc(
				stanceData.offenceRate, 
				stanceData.deffenceRate, 
				stanceData.findEnemyRate, 
				stanceData.befindEnemyRate,
				stanceData.itemFindRate
			);
		}
	}

	public void OnClickChangeStance(CharacterStance clickedStance) {
		if(isFading) return;

		// Offence and defence are recorded before the change is requested, so they hold the old
		// values even when the server refuses.
		Ingame_Panel<EffectManager>.inst.SetPointBeforeChangeStance(Ingame.inst.player.fieldCharacter.CharacterOffence, Ingame.inst.player.fieldCharacter.CharacterDefence);

		if(Ingame_Socket.Instance != null) {
			Ingame_Socket.Instance.StartChangeStance(clickedStance, delegate(bool result) {
				if(result == true) {
					SetStance(clickedStance);
					MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
				}
			});
		}
		else {
			SetStance(clickedStance);
			MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
		}
	}

	private void SetStance(CharacterStance selectedStance) {
		this.selectedStance = selectedStance;

		foreach(var stanceButton in stanceButtons) {
			if(stanceButton.stance == selectedStance) {
				stanceButton.Select();
			}
			else {
				stanceButton.Cancel();
			}
		}
	}
}
