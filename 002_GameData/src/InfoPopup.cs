/*
 * Stores the title, description, sprite bundle and sprite name given to Configure and puts them on
 * the text meshes and sprite when OnConfigure runs, so Configure has to be called first. The
 * description goes through PPText.Wrap with 35, and Close is bound to the close button only on
 * open.
 */
using UnityEngine;

/// <summary>
/// The title, description and icon of something shown on request, until closed.
/// </summary>
public class InfoPopup : Popup {
	[SerializeField]
	private TextMesh _title;
	[SerializeField]
	private TextMesh _description;
	[SerializeField]
	private PPSprite _icon;
	[SerializeField]
	private PPButtonBase _closeButton;

	string _titleText, _descriptionText, _iconSprite;
	PPSpriteBundle _iconBundle;

	public void Configure(string title, string description, PPSpriteBundle bundle, string sprite) {
		_titleText = title;
		_descriptionText = description;
		_iconBundle = bundle;
		_iconSprite = sprite;
	}

	protected override void OnConfigure() {
		_title.text = _titleText;
		_description.text = RalteNex.PPText.Wrap(_descriptionText, 35);
		_icon.ChangeBundle(_iconBundle);
		_icon.Play(_iconSprite);
	}

	protected override void OnOpen() {
		_closeButton.Tap = Close;
	}
}
