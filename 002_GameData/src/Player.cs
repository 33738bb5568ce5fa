using RalteNex;
using GameData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player of the game.
/// </summary>
public class Player : MonoBehaviour
{
	#region sync properties

	/// <summary>
	/// Maximum amount of rage.
	/// </summary>
	public int maxRage = 0;

	/// <summary>
	/// Current rage points of user.
	/// </summary>
	public int rage = 0;

	/// <summary>
	/// Hide "Rage" button
	/// </summary>
	public bool hideRageButton;

	/// <summary>
	/// Player's side.
	/// </summary>
	public PlayerSide side;

	/// <summary>
	/// Is stack is on right side?
	/// </summary>
	public bool onRightSide;

	/// <summary>
	/// Available player's spells.
	/// </summary>
	public Spell[] availableSpells;

	#endregion

	#region public proeprties

	/// <summary>
	/// Get total stacks of troops.
	/// </summary>
	public List<CreatureStack> totalArmy { get; private set; }
	
	/// <summary>
	/// Get list of CreatureStack refernces that are alive.
	/// </summary>
	public List<CreatureStack> aliveArmy { get; private set; }

	/// <summary>
	/// Does player casted spell this turn?
	/// </summary>
	/// <value>true if this instance is spell casted; otherwise, false.</value>
	public bool spellCasted { get; set; }
	
	#endregion

	#region constructor

	/// <summary>
	/// Lists are created here so they exist before LoadArmy or AddCreature is called.
	/// </summary>
	public Player ()
	{
		totalArmy = new List<CreatureStack>();
		aliveArmy = new List<CreatureStack>();
	}
	
	#endregion

	#region interface

	/// <summary>
	/// Load army.
	/// </summary>
	public void LoadArmy()
	{
		// collect stacks
		totalArmy.Clear();
		var builders = GetComponentsInChildren<CreatureStackBuilderBase>();
		for (int i = 0; i < builders.Length; i++)
		{
			var builder = builders[i];
			// Inactive builders and ones whose Configure fails make no stack.
			if(!builder.gameObject.activeInHierarchy || !builder.Configure()) continue;
			
			var container = new GameObject();
			var stack = container.AddComponent<CreatureStack>();
			container.transform.position = builder.transform.position;
			// The new container takes the builder's parent and position so the stack appears where
			// the builder was placed.
			container.transform.parent = builder.transform.parent;
			var creature = builder.ConfigureStack(stack);
			container.name = creature.GetComponent<CreatureMetadata>().className;
			creature.transform.position = container.transform.position;
			creature.transform.parent = container.transform;
			stack.creature = creature;
			totalArmy.Add(stack);
		}
		
		// Difficulty changes counts before aliveArmy is filled and stacks are initialized, so both
		// see the adjusted army.
		if (side == PlayerSide.Enemy)
		{
			AdjustArmyForDifficulty();
		}
		
		// fill list of alive creatures
		aliveArmy.Clear();
		if (aliveArmy.Capacity < totalArmy.Count)
		{
			aliveArmy.Capacity = totalArmy.Count;
		}
		aliveArmy.AddRange(totalArmy);
		foreach (var stack in totalArmy)
		{
			stack.Initialize(this);
			// Random tiebreak value per stack, assigned once at load or add.
			stack.randomSort = Random.value;
		}
	}
		
	/// <summary>
	/// Adds single creature stacks to army.
	/// </summary>
	/// <param name="stack">Stack to add.</param>
	public void AddCreature(CreatureStack stack)
	{
		stack.transform.parent = transform;
		totalArmy.Add(stack);
		aliveArmy.Add(stack);
		stack.Initialize(this);
		stack.randomSort = Random.value;
	}

	#endregion

	#region private members
	
	/// <summary>
	/// Adjusts army for selected difficulty.
	/// </summary>
	private void AdjustArmyForDifficulty()
	{
		// get difficulty info
		var difficulties = Tables.Difficulties;
		// The difficulty index from the save selects the row of the difficulties table.
		var difficulty = Save.Current.Progress.difficulty;
		
		// calculate army factor
		var armyFactor = difficulties[difficulty].armyFactor;
		
		// army factor is 1?
		if (armyFactor == 1f)
		{
			return;
		}
		
		// calculate leadership of troops
		var troopsLeadership = 0;
		for (int i = totalArmy.Count - 1; i >= 0; i--)
		{
			troopsLeadership += totalArmy[i].power;
		}
		
		// calculate extra factor
		if (troopsLeadership <= difficulties[difficulty].armyExtraMinLeadership)
		{
			armyFactor += difficulties[difficulty].armyExtraMinFactor;
		}
		else if (troopsLeadership >= difficulties[difficulty].armyExtraMaxLeadership)
		{
			armyFactor += difficulties[difficulty].armyExtraMaxFactor;
		}
		else
		{
			// Between the two leadership bounds the extra factor is interpolated; e.g. bounds
			// 100..300, extras 0..0.2, leadership 200 gives +0.1.
			armyFactor += Mathf.Lerp(
				difficulties[difficulty].armyExtraMinFactor,
				difficulties[difficulty].armyExtraMaxFactor,
				(float)(troopsLeadership - difficulties[difficulty].armyExtraMinLeadership) /
				(difficulties[difficulty].armyExtraMaxLeadership - difficulties[difficulty].armyExtraMinLeadership));
		}
		
		// calculate leadership difference
		var leadershipDistance = Mathf.RoundToInt(Mathf.Abs(armyFactor - 1) * troopsLeadership);
		
		// round leadership
		if (leadershipDistance % 20 != 0)
		{
			// Rounds up to the next multiple of 20.
			leadershipDistance += 20 - (leadershipDistance % 20);
		}
		
		// preheat bosses
		for (int i = totalArmy.Count - 1; i >= 0; i--)
		{
			var s = totalArmy[i];
			if (s.creature.metadata.isBoss)
			{
				// Bosses get extra hit points before the loops; the grow loop divides by
				// hitPoints, so it is raised here first.
				s.hitPoints += s.creature.attributes.maxHitPoints;
			}
		}
		
		// modify army
		if (armyFactor > 1)
		{
			// Repeatedly strengthens the weakest affordable stack until the remaining budget
			// affords none.
			while (true)
			{
				// variables for searching weakest creature
				var index = -1;
				var power = -1;
				var leadership = -1;
				
				// find weakest creature
				for (int i = totalArmy.Count - 1; i >= 0; i--)
				{
					var s = totalArmy[i];
					
					// note: ignore bosses and compex counters here
					if (s.scriptData.ContainsKey("SingleUnit") && !s.creature.metadata.isBoss) continue;
					
					// calculate leadership
					var stackLeadership = s.creature.metadata.leadership;
	
					if (s.creature.metadata.isBoss)
					{
						stackLeadership *= s.count;
					}
					
					// is too expansive?
					if (stackLeadership > leadershipDistance) continue;
					
					// initial weakness
					var stackPower = s.creature.metadata.isBoss
						? s.creature.metadata.leadership * s.count * (s.creature.attributes.maxHitPoints / s.hitPoints)
							: s.power;
										
					// is weaker than adready found?
					if (index == -1 || stackPower < power || (stackPower == power && stackLeadership < leadership))
					{
						index = i;
						power = stackPower;
						leadership = stackLeadership;
					}
				}
				
				// no targets to modify?
				if (index == -1) break;
				
				// creature was found
				else
				{
					// reduce leadership distance
					leadershipDistance -= leadership;
					
					// modify count
					if (totalArmy[index].creature.metadata.isBoss)
					{
						totalArmy[index].creature.attributes.maxHitPoints += totalArmy[index].hitPoints;
					}
					else
					{
						totalArmy[index].count++;
					}
				}
			}
		}
		else
		{
			// Repeatedly weakens the strongest affordable stack; stacks never drop below a count
			// of 1.
			while (true)
			{
				// variables for searching weakest creature
				var index = -1;
				var power = -1;
				var leadership = -1;
				
				// find weakest creature
				for (int i = totalArmy.Count - 1; i >= 0; i--)
				{
					var s = totalArmy[i];
					
					// note: ignore bosses and compex counters here
					if (s.scriptData.ContainsKey("SingleUnit") || s.creature.metadata.isBoss) continue;
					
					// calculate leadership
					var stackLeadership = s.creature.metadata.leadership;
					
					// is too expansive?
					if (stackLeadership > leadershipDistance || s.count <= 1) continue;
					
					// creature power
					var stackPower = s.power;
					
					// is weaker than adready found?
					if (index == -1 || stackPower > power || (stackPower == power && stackLeadership > leadership))
					{
						index = i;
						power = stackPower;
						leadership = stackLeadership;
					}
				}
				
				// no targets to modify?
				if (index == -1) break;
				
				// creature was found
				else
				{
					// reduce leadership distance
					leadershipDistance -= leadership;
					
					// modify count
					totalArmy[index].count--;
				}
			}
		}
	}

	#endregion
}
