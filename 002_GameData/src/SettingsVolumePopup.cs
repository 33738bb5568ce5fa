/*
 * Shows the sound manager's music and sound volumes as rounded percentages and refreshes both
 * labels after each tap; the buttons are wired only when the popup opens.
 */
using UnityEngine;

/// <summary>
/// Switches the music and the sounds on and off through the sound manager, which keeps the
/// volumes.
/// </summary>
public class SettingsVolumePopup : Popup {
	[SerializeField]
	private PPButtonBase _musicButton;
	[SerializeField]
	private PPButtonBase _soundButton;
	[SerializeField]
	private PPButtonBase _closeButton;
	[SerializeField]
	private TextMesh _musicLabel;
	[SerializeField]
	private TextMesh _soundLabel;

	protected override void OnConfigure() {
		ShowVolumes();
	}

	protected override void OnOpen() {
		_musicButton.Tap = OnMusicTap;
		_soundButton.Tap = OnSoundTap;
		_closeButton.Tap = Close;
	}

	void OnMusicTap(PPButtonBase button) {
		var sound = PPSoundManager.current;
		// Any volume above zero counts as on: 0.4 becomes 0 and shows 0%, and 0 becomes 1 and
		// shows 100%.
		sound.musicVolume = sound.musicVolume > 0 ? 0 : 1;
		ShowVolumes();
	}

	void OnSoundTap(PPButtonBase button) {
		var sound = PPSoundManager.current;
		sound.soundVolume = sound.soundVolume > 0 ? 0 : 1;
		ShowVolumes();
	}

	void ShowVolumes() {
		_musicLabel.text = Mathf.RoundToInt(PPSoundManager.current.musicVolume * 100) + "%";
		_soundLabel.text = Mathf.RoundToInt(PPSoundManager.current.soundVolume * 100) + "%";
	}
}
