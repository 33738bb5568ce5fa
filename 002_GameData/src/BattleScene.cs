using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A battle: the field, the two players' armies, the turns of the user's stacks, rage spells, the
/// chat and info popups, and the mission script, which hears StartMission when the battle starts
/// and CompleteGame once no enemy stack is alive; the battle then returns to its sceneToReturn.
/// </summary>
public class BattleScene : MonoBehaviour
{
	public BattleField field;
	public Player userPlayer;
	public Player enemyPlayer;
	public Script script;
	public BattleTutorial tutorial;
	public RageButton rageButton;
	public RagePopup ragePopupPrototype;
	public Chat chatPrototype;
	public InfoPopup infoPopupPrototype;

	int _turn;
	bool _waitingForMove;

	public static BattleScene current { get; private set; }

	public Player currentPlayer { get; private set; }

	public CreatureStack currentStack { get; private set; }

	public FieldTile targetTile { get; private set; }

	/// <summary>
	/// Steps from the current stack's tile to each tile over passable tiles; -1 where it cannot go.
	/// </summary>
	public MapCell[,] map { get; private set; }

	/// <summary>
	/// Set by a tutorial phase that keeps what it interrupted from going on.
	/// </summary>
	public bool skipPhase { get; set; }

	/// <summary>
	/// Goes to the battle's level through the loader.
	/// </summary>
	public static void StartBattle(string name)
	{
		Loader.LoadLevel(name);
	}

	void Awake()
	{
		current = this;
	}

	void OnDestroy()
	{
		if (current == this)
			current = null;
	}

	IEnumerator Start()
	{
		var loader = Loader.FinishLoading();
		LoadArmy(userPlayer);
		LoadArmy(enemyPlayer);
		rageButton.Tap = OnRageTap;
		while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading)
			yield return null;
		yield return loader.Hide();
		script.gameObject.SendMessage("StartMission", SendMessageOptions.DontRequireReceiver);
		NextTurn();
	}

	void LoadArmy(Player player)
	{
		player.LoadArmy();
		foreach (var stack in player.totalArmy)
		{
			var tile = field.GetTileAt(stack.transform.position);
			if (tile != null)
				tile.AttachStack(stack);
		}
	}

	/// <summary>
	/// The next stack of the user's side gets its turn, unless the battle is won.
	/// </summary>
	void NextTurn()
	{
		if (enemyPlayer.aliveArmy.Count == 0)
		{
			script.gameObject.SendMessage("CompleteGame", SendMessageOptions.DontRequireReceiver);
			Loader.LoadLevel(script.sceneToReturn);
			return;
		}
		currentPlayer = userPlayer;
		var army = currentPlayer.aliveArmy;
		if (army.Count == 0)
			return;
		currentStack = army[_turn++ % army.Count];
		currentPlayer.spellCasted = false;
		if (currentPlayer.hideRageButton)
			rageButton.Hide();
		else
			rageButton.Show();
		rageButton.value = currentPlayer.rage;
		BuildMap();
		_waitingForMove = true;
	}

	void BuildMap()
	{
		var tiles = field.tiles;
		map = new MapCell[tiles.GetLength(0), tiles.GetLength(1)];
		for (int i = 0; i < tiles.GetLength(0); i++)
			for (int j = 0; j < tiles.GetLength(1); j++)
				map[i, j].value = -1;
		var start = currentStack.tile;
		map[start.tileX, start.tileY].value = 0;
		var queue = new Queue<FieldTile>();
		queue.Enqueue(start);
		while (queue.Count > 0)
		{
			var tile = queue.Dequeue();
			foreach (var d in Utilities.Directions)
			{
				var next = field.GetTileAtIndex(tile.tileX + d.x, tile.tileY + d.y);
				if (next == null || map[next.tileX, next.tileY].value >= 0 || !next.isPassable)
					continue;
				map[next.tileX, next.tileY].value = map[tile.tileX, tile.tileY].value + 1;
				queue.Enqueue(next);
			}
		}
		foreach (var tile in tiles)
		{
			if (tile != null)
				tile.accent = map[tile.tileX, tile.tileY].value > 0 ? FieldTileAccent.Move : FieldTileAccent.None;
		}
	}

	/// <summary>
	/// A tap on a tile the current stack can reach moves it there.
	/// </summary>
	void Update()
	{
		if (!_waitingForMove)
			return;
		foreach (var touch in PPTouchManager.current.groundLayer.Touches)
		{
			if (touch.State != PPTouchState.Ended)
				continue;
			var tile = field.GetTileAt(touch.Position);
			if (tile == null || map[tile.tileX, tile.tileY].value <= 0)
				continue;
			targetTile = tile;
			_waitingForMove = false;
			StartCoroutine(Move());
			break;
		}
	}

	IEnumerator Move()
	{
		rageButton.Unavailable();
		yield return StartCoroutine(MoveToTileState.instance.Logic());
		rageButton.Available();
		NextTurn();
	}

	void OnRageTap(PPButtonBase button)
	{
		var popup = (RagePopup)Instantiate(ragePopupPrototype, ragePopupPrototype.transform.position, Quaternion.identity);
		popup.spells = currentPlayer.availableSpells;
		popup.maxRage = currentPlayer.maxRage;
		popup.currentRage = currentPlayer.rage;
		popup.select = OnSpellSelected;
		popup.gameObject.SetActive(true);
	}

	/// <summary>
	/// The selected spell is cast: its rage is spent and its object hears OnSpellConsume.
	/// </summary>
	void OnSpellSelected(RagePopup popup)
	{
		var spell = popup.selectedSpell;
		currentPlayer.rage -= spell.rageCost;
		currentPlayer.spellCasted = true;
		rageButton.value = currentPlayer.rage;
		spell.gameObject.SendMessage("OnSpellConsume", SendMessageOptions.DontRequireReceiver);
	}

	public ChatBase OpenChat()
	{
		var chat = (Chat)Instantiate(chatPrototype, chatPrototype.transform.position, Quaternion.identity);
		chat.gameObject.SetActive(true);
		return chat;
	}

	public InfoPopup ShowInfo(string title, string description, PPSpriteBundle bundle, string sprite)
	{
		var popup = (InfoPopup)Instantiate(infoPopupPrototype, infoPopupPrototype.transform.position, Quaternion.identity);
		popup.Configure(title, description, bundle, sprite);
		popup.gameObject.SetActive(true);
		return popup;
	}

	public struct MapCell
	{
		public int value;
	}
}
