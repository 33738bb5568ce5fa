using System.Collections;
using GameData;
using RalteNex;
using UnityEngine;

/// <summary>
/// The tutorial hints of a battle: a phase's hint is said once per slot in the chat, and never
/// when the slot has the tutorial disabled.
/// </summary>
public class BattleTutorial : MonoBehaviour
{
	string _showing;

	/// <summary>
	/// True while the phase's hint is showing.
	/// </summary>
	public bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase)
	{
		var id = phase.ToString();
		if (_showing == id)
			return true;
		var progress = Save.Current.Progress;
		if (progress.disableTutorial || progress.completedTutorials.Contains(id))
			return false;
		progress.completedTutorials.Add(id);
		Save.Current.Store();
		_showing = id;
		StartCoroutine(ShowHint(scene, id));
		return true;
	}

	IEnumerator ShowHint(BattleScene scene, string id)
	{
		var chat = scene.OpenChat();
		yield return chat.SpeakEmpty(Localization.GetMessage("Tutorial." + id));
		yield return chat.Close();
		_showing = null;
	}
}

public enum BattleTutorialPhase
{
	RagePopupEnd
}
