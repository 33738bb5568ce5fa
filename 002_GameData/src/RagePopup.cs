using System.Collections;
using UnityEngine;

/// <summary>
/// Rage popup.
/// </summary>
public class RagePopup : Popup
{
	#region public members
	
	/// <summary>
	/// Selected spell.
	/// </summary>
	public Spell selectedSpell { get; set; }

	/// <summary>
	/// Get spells.
	/// </summary>
	public Spell[] spells { get; set; }
	
	/// <summary>
	/// Get max rage value.
	/// </summary>
	public int maxRage { get; set; }
	
	/// <summary>
	/// Gets the current rage.
	/// </summary>
	public int currentRage { get; set; }
	
	/// <summary>
	/// Gets the spell position.
	/// </summary>
	public bool GetSpellPosition(Spell spell, out Vector3 pos)
	{
		// index counts only non-null spells, matching how OnConfigure fills containers in order.
		var index = 0;
		for (int i = 0; i < spells.Length; i++)
		{
			if (spells[i] != null && spells[i].className == spell.className)
			{
				pos = _spellContainers[index].position;
				// Reported position sits 50 units below the container.
				pos.y -= 50;
				return true;
			}
			else if (spells[i] != null)
			{
				index++;
				// Spells beyond the container count have no slot, so the search stops there.
				if (index >= _spellContainers.Length)
				{
					break;
				}
			}
		}
		
		pos = Vector3.zero;
		return false;
	}
	
	#endregion
	
	#region ui references
		
	/// <summary>
	/// Spell prototype.
	/// </summary>
	[UnityEngine.SerializeField]
	private RagePopupSpell _spellPrototype;
	
	/// <summary>
	/// Locked spell prototype.
	/// </summary>
	[UnityEngine.SerializeField]
	private PPSprite _spellLockedPrototype;
	
	/// <summary>
	/// Info popup prototype.
	/// </summary>
	[UnityEngine.SerializeField]
	private InfoPopup _infoPopupPrototype;
	
	/// <summary>
	/// Close button.
	/// </summary>
	[UnityEngine.SerializeField]
	private PPButtonBase _closeButton;
	
	/// <summary>
	/// Spell containers.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.Transform[] _spellContainers;

	/// <summary>
	/// Rage value.
	/// </summary>
	[UnityEngine.SerializeField]
	private TextMesh _rageValue;

	#endregion

	#region popup members
	
	/// <summary>
	/// Close button interface.
	/// </summary>
	public System.Action<RagePopup> close;
	
	/// <summary>
	/// Select button interface.
	/// </summary>
	public System.Action<RagePopup> select;

	#endregion
	
	#region private members

	/// <summary>
	/// Spell slots.
	/// </summary>
	private System.Collections.Generic.List<RagePopupSpell> _spellSlots;

	#endregion

	#region handlers
	
	/// <summary>
	/// Configure popup.
	/// </summary>
	protected override void OnConfigure()
	{
		// set close button handler
		_closeButton.Tap = OnButtonCloseTap;

		// show rage
		_rageValue.text = string.Format(
			"{0} {1} <color=#7a5031>(max {2})</color>",
			RalteNex.Localization.GetMessage("Rage.Rage"),
			currentRage,
			maxRage);
		
		// create available spells
		_spellSlots = new System.Collections.Generic.List<RagePopupSpell>(spells.Length);		
		// Null spells take no container; later spells shift into the freed slots.
		for (int i = 0; i < spells.Length; i++)
		{
			if (spells[i] == null)
			{
				continue;
			}
			
			// don't create more than available
			if (_spellSlots.Count >= _spellContainers.Length)
			{
				break;
			}
					
			// create spell instance
			var item = (RagePopupSpell)Instantiate(_spellPrototype, _spellContainers[_spellSlots.Count].position, Quaternion.identity);
			item.transform.parent = _spellContainers[_spellSlots.Count];
			item.opacityController.opacityController = opacityController;
			item.opacityController.Start();
			_spellSlots.Add(item);
			
			// configure spell
			item.SetSpell(spells[i]);
			
			// update spell state
			spells[i].SetPlayer(BattleScene.current.currentPlayer);
			spells[i].UpdateState();
			
			// is spell casts this turn?
			item.button.IsEnabled = spells[i].rageCost <= currentRage;
			
			item.button.Tap = OnSpellTap;			
			item.helpButton.Tap = OnSpellHelpTap;
		}
		
		// create locked spells
		for (int i = _spellSlots.Count; i < _spellContainers.Length; i++)
		{
			var slot = (PPSprite)Instantiate(_spellLockedPrototype, _spellContainers[i].position, Quaternion.identity);
			slot.transform.parent = _spellContainers[i];
			slot.opacityController = opacityController;
		}
	}
	
	/// <summary>
	/// Closed button tap action.
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnButtonCloseTap(PPButtonBase button)
	{
		if (!isReady)
		{
			return;
		}
		
		DoClose(close);
	}

	/// <summary>
	/// Spell tap action.
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnSpellTap(PPButtonBase button)
	{
		if (!isReady)
		{
			return;
		}
				
		var slot = (RagePopupSpell)button.ComponentReference;
		var spell = slot.spell;
	
		// Tap is ignored unless the spell reports itself available now.
		if (spell == null || !spell.IsAvailable())
		{
			return;
		}
		
		selectedSpell = spell;
		DoClose(select);
	}
	
	/// <summary>
	/// Spell help button action.
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnSpellHelpTap(PPButtonBase button)
	{
		if (!isReady)
		{
			return;
		}
		
		var slot = (RagePopupSpell)button.ComponentReference;
		var spell = slot.spell;
		
		if (spell == null)
		{
			return;
		}
		
		// Started by name so it can be stopped by name.
		StartCoroutine("ShowSpellInfo", spell);
	}

	/// <summary>
	/// Show spell info.
	/// </summary>
	/// <returns>Routine.</returns>
	/// <param name="spell">Spell.</param>
	private IEnumerator ShowSpellInfo(Spell spell)
	{
		if (spell == null) yield break;
		
		// The popup ignores taps while the info popup exists and is re-enabled once it is
		// destroyed.
		isReady = false;
		var pos = transform.position;
		pos.z -= 5;
		var popup = BattleScene.current.ShowInfo(spell.title, spell.description, spell.iconSpriteBundle, spell.iconSprite);
		popup.transform.position = pos;
		while (popup) 
		{
			yield return null;
		}
		isReady = true;
	}

	/// <summary>
	/// Close popup.
	/// </summary>
	/// <param name="callback">Close callback delegate.</param>
	private void DoClose(System.Action<RagePopup> callback)
	{
		// isReady is cleared first so further taps during closing are ignored.
		isReady = false;
		
		var scene = BattleScene.current;
		if (scene.tutorial != null)
		{
			// With a tutorial, closing waits for the tutorial phase, which may cancel it.
			StartCoroutine(CloseTutorial(scene, callback));
		}
		else
		{
			if (callback != null)
			{
				callback(this);
				callback = null;
			}
			
			Close(null);
		}
	}

	/// <summary>
	/// Close tutorial. 
	/// </summary>
	private IEnumerator CloseTutorial(BattleScene scene, System.Action<RagePopup> callback)
	{
		scene.skipPhase = false;
		while (scene.tutorial.ProcessPhase(scene, BattleTutorialPhase.RagePopupEnd))
		{
			yield return null;
		}
		
		if (scene.skipPhase)
		{
			// A skipped phase keeps the popup open, makes it tappable again and drops the
			// selection.
			isReady = true;
			selectedSpell = null;
			yield break;
		}
		
		if (callback != null)
		{
			callback(this);
			callback = null;
		}
			
		Close(null);
	}

	/// <summary>
	/// Destroy popup.
	/// </summary>
	protected override void OnDestroy()
	{
		// Callbacks are cleared so a destroyed popup holds no references to its listeners.
		close = null;
		select = null;
		
		base.OnDestroy();
	}

	#endregion
}
