/*
 * Works out a per-level bonus result from how the plants in the current scene are arranged.
 * CurrentResult builds a method name from the loaded level's name and invokes the matching static
 * bd_ rule by reflection; levels without a rule give Neutral. Each rule gathers numbered scene
 * objects with Find, returns Neutral until AreAllPlanted accepts every gathered group, and then
 * compares PlantType strings to return Complete or Fail. The rules share no state and read the
 * scene fresh on every call, so the result can change from call to call as plants change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class BonusDesignGoals
{
	/// <summary>
	/// Entry point for the bonus check. The rule is found by name only, so a level named "f02" runs
	/// bd_f02, and renaming a level or a rule silently breaks the link and yields Neutral.
	/// </summary>
	public static BonusResult CurrentResult()
	{
		// GetMethod with only a name finds public members, so each bd_ rule has to stay public and
		// static for this lookup to see it.
		MethodInfo method = typeof(BonusDesignGoals).GetMethod("bd_" + Application.loadedLevelName);
		if (method != null)
		{
			// Invoke gets a null target because the rules are static. The boxed result is turned
			// into its name and parsed back into a BonusResult.
			return (BonusResult)Enum.Parse(typeof(BonusResult),method.Invoke(null, null).ToString());
		}
		// Levels with no bd_ rule fall through to Neutral.
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Builds the list by looking up the objects name+1 to name+count in the scene, so
	/// Find("BedPlant", 3) searches for "BedPlant1", "BedPlant2" and "BedPlant3". Objects that are
	/// not found are skipped without leaving a gap, so the list can be shorter than count, and with
	/// count 0 or less it is empty.
	/// </summary>
	public static List<Plant> Find(string name, int count)
	{
		var listOfPlants = new List<Plant>();
		// The index starts at 1 and runs to count inclusive, which matches the 1-based suffixes in
		// the scene object names.
		for(int index = 1; index < (count+1); index++)
		{
			var plant = GameObject.Find(name + index);
			if(plant != null)
			{
				// Adds whatever Plant component the found object has.
				listOfPlants.Add(plant.GetComponent<Plant>());
			}
		}
		return listOfPlants;
	}

	/// <summary>
	/// A plant counts as unplanted only when it has a FrameAssist whose Frame is 0. Plants without
	/// a FrameAssist count as planted, and an empty list gives true, so a level whose objects are
	/// all missing passes this gate.
	/// </summary>
	public static bool AreAllPlanted(List<Plant> plants)
	{
		foreach(var plant in plants)
		{
			var assistComponent = plant.GetComponent<FrameAssist>();
			// Returns on the first unplanted plant, so later plants are not inspected.
			if(assistComponent != null && assistComponent.Frame == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Three bed plants must read BedPlant1, BedPlant2, BedPlant1 in that order. Until all three
	/// are planted the rule returns Neutral, and any other order gives Fail.
	/// </summary>
	public static BonusResult bd_f02()
	{
		var plants = Find("BedPlant", 3);
		if(!AreAllPlanted(plants)) return BonusResult.Neutral;
		else
		{
			if(plants.ByID(1).PlantType == "BedPlant1" && 
			   plants.ByID(2).PlantType == "BedPlant2" && 
			   plants.ByID(3).PlantType == "BedPlant1")
			{
				return BonusResult.Complete;
			}
		}
		return BonusResult.Fail;
	}

	/// <summary>
	/// Checks mirror symmetry in both rows of four. In each row, slot 1 must equal slot 4 and slot
	/// 2 must equal slot 3, with the outer pair of a different type from the inner pair. For
	/// example A B B A passes, while A A A A fails on the inequality.
	/// </summary>
	public static BonusResult bd_f03()
	{
		var pots = Find("PotPlant", 4);
		var bed = Find("BedPlant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(bed))
		{
			// Beds and pots are tested independently, so each row may use its own two types.
			if(bed.ByID(1).PlantType == bed.ByID(4).PlantType &&
			   bed.ByID(2).PlantType == bed.ByID(3).PlantType &&
			   bed.ByID(1).PlantType != bed.ByID(2).PlantType &&
			   pots.ByID(1).PlantType == pots.ByID(4).PlantType &&
			   pots.ByID(2).PlantType == pots.ByID(3).PlantType &&
			   pots.ByID(1).PlantType != pots.ByID(2).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Counts WaterPlant1 and WaterPlant2 among four water plants and needs the two counts to be
	/// equal. Any other type is left uncounted.
	/// </summary>
	public static BonusResult bd_f04()
	{
		var water = Find("WaterPlant", 4);
		if(AreAllPlanted(water))
		{
			int Water1 = 0;
			int Water2 = 0;
			foreach(var plant in water)
			{
				if(plant.PlantType == "WaterPlant1")
				{
					Water1++;
				}
				else if(plant.PlantType == "WaterPlant2")
				{
					Water2++;
				}
			}
			// Two of each type gives 2 == 2, so the rule is Complete. One WaterPlant1, one
			// WaterPlant2 and two plants of another type gives 1 == 1, also Complete. Four plants
			// of some third type gives 0 == 0, which is also Complete.
			if(Water1 == Water2) return BonusResult.Complete;
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Needs three separate conditions to all hold over nine plants. Each flag starts false and is
	/// set by any one of its alternative patterns, so the order of the if blocks does not matter.
	/// </summary>
	public static BonusResult bd_f05()
	{
		var water = Find("WaterPlant", 4);
		var bed = Find("BedPlant", 3);
		var pot = Find("PotPlant", 2);
		if(AreAllPlanted(water) && AreAllPlanted(bed) && AreAllPlanted(pot))
		{
			// Set when water plants 2 and 4 match one of two pairings with bed 2: BedPlant2 with
			// WaterPlant3, or BedPlant3 with WaterPlant1.
			bool seasonBUnlocked = false;
			bool seasonCUnlocked = false;
			bool mosaicConditionA = false;
			if(bed.ByID(2).PlantType == "BedPlant2" &&
			   water.ByID(4).PlantType == "WaterPlant3" &&
			   water.ByID(2).PlantType == "WaterPlant3")
			{
				seasonBUnlocked = true;
			}
			if(bed.ByID(2).PlantType == "BedPlant3" &&
			   water.ByID(4).PlantType == "WaterPlant1" &&
			   water.ByID(2).PlantType == "WaterPlant1")
			{
				seasonBUnlocked = true;
			}
			if(pot.ByID(2).PlantType == "PotPlant2" &&
			   water.ByID(1).PlantType == "WaterPlant3" &&
			   water.ByID(3).PlantType == "WaterPlant3")
			{
				// This flag has a single pattern: pot 2 is PotPlant2 and water plants 1 and 3 are
				// both WaterPlant3.
				seasonCUnlocked = true;
			}
			// These blocks take beds 1 and 3 as a matching pair. Three combinations with pot 1 are
			// accepted: BedPlant2 with PotPlant2, BedPlant3 with PotPlant1, and BedPlant1 with
			// PotPlant1.
			if(bed.ByID(3).PlantType == "BedPlant2" &&
			   bed.ByID(1).PlantType == "BedPlant2" &&
			   pot.ByID(1).PlantType == "PotPlant2")
			{
				mosaicConditionA = true;
			}
			if(bed.ByID(3).PlantType == "BedPlant3" &&
			   bed.ByID(1).PlantType == "BedPlant3" &&
			   pot.ByID(1).PlantType == "PotPlant1")
			{
				mosaicConditionA = true;
			}
			if(bed.ByID(3).PlantType == "BedPlant1" &&
			   bed.ByID(1).PlantType == "BedPlant1" &&
			   pot.ByID(1).PlantType == "PotPlant1")
			{
				mosaicConditionA = true;
			}
			if(seasonBUnlocked && seasonCUnlocked && mosaicConditionA) return BonusResult.Complete;
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// All six pot plants must share one type. The chained equalities compare neighbours, so they
	/// make every slot equal to slot 1.
	/// </summary>
	public static BonusResult bd_f06()
	{
		var plants = Find("PotPlant", 6);
		if(AreAllPlanted(plants))
		{
			if(plants.ByID(1).PlantType == plants.ByID(2).PlantType && plants.ByID(2).PlantType == plants.ByID(3).PlantType && plants.ByID(3).PlantType == plants.ByID(4).PlantType && plants.ByID(4).PlantType == plants.ByID(5).PlantType && plants.ByID(5).PlantType == plants.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Completes when exactly two of the three named water types appear among the six plants. Each
	/// type is recorded only as present or absent.
	/// </summary>
	public static BonusResult bd_f08()
	{
		var plants = Find("WaterPlant", 6);
		if(AreAllPlanted(plants))
		{
			var Water1 = false;
			var Water2 = false;
			var Water3 = false;
			foreach(var plant in plants)
			{
				if(plant.PlantType == "WaterPlant1")
				{
					Water1 = true;
				}
				else if(plant.PlantType == "WaterPlant2")
				{
					Water2 = true;
				}
				else if(plant.PlantType == "WaterPlant3")
				{
					Water3 = true;
				}
			}
			// For example, four WaterPlant1 and two WaterPlant3 give the count 2 and Complete. One
			// of each named type gives 3 and Fail. A plant of an unnamed type raises no flag.
			int plantTypes = 0;
			if(Water1) plantTypes++;
			if(Water2) plantTypes++;
			if(Water3) plantTypes++;
			if(plantTypes == 2) return BonusResult.Complete;
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Six bed plants form two groups of three. One arrangement is two solid blocks of different
	/// types (1-3 same, 4-6 same). The other is a repeat, where 1-3 match 4-6 slot for slot and
	/// neighbours differ.
	/// </summary>
	public static BonusResult bd_m01()
	{
		var plants = Find("Bed2Plant", 6);
		if(AreAllPlanted(plants))
		{
			if(plants.ByID(1).PlantType == plants.ByID(2).PlantType &&
			   plants.ByID(2).PlantType == plants.ByID(3).PlantType &&
			   plants.ByID(3).PlantType != plants.ByID(4).PlantType &&
			   plants.ByID(4).PlantType == plants.ByID(5).PlantType &&
			   plants.ByID(5).PlantType == plants.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			// In the repeat pattern slots 1 and 3 are never compared, so A B A A B A passes as
			// well as A B C A B C.
			if(plants.ByID(1).PlantType == plants.ByID(4).PlantType &&
			   plants.ByID(2).PlantType == plants.ByID(5).PlantType &&
			   plants.ByID(3).PlantType == plants.ByID(6).PlantType &&
			   plants.ByID(1).PlantType != plants.ByID(2).PlantType &&
			   plants.ByID(2).PlantType != plants.ByID(3).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Takes one of two fixed colour schemes. Either all four beds are Bed2Plant1 and both pots
	/// PotPlant2, or all four beds are Bed2Plant2 and both pots PotPlant1. Mixing beds, or pairing
	/// a bed type with the other pot type, gives Fail.
	/// </summary>
	public static BonusResult bd_m02()
	{
		var pots = Find("PotPlant", 2);
		var beds = Find("Bed2Plant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(beds))
		{
			if(beds.ByID(1).PlantType == "Bed2Plant1" && 
			   beds.ByID(1).PlantType == beds.ByID(2).PlantType && 
			   beds.ByID(1).PlantType == beds.ByID(3).PlantType && 
			   beds.ByID(1).PlantType == beds.ByID(4).PlantType && 
			   pots.ByID(1).PlantType == "PotPlant2" && 
			   pots.ByID(1).PlantType == pots.ByID(2).PlantType)
			{
				return BonusResult.Complete;
			}
			if(beds.ByID(1).PlantType == "Bed2Plant2" && 
			   beds.ByID(1).PlantType == beds.ByID(2).PlantType && 
			   beds.ByID(1).PlantType == beds.ByID(3).PlantType && 
			   beds.ByID(1).PlantType == beds.ByID(4).PlantType && 
			   pots.ByID(1).PlantType == "PotPlant1" && 
			   pots.ByID(1).PlantType == pots.ByID(2).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Both the special plants and the beds are read as two pairs, 1-2 and 3-4, and each pair must
	/// match internally. The two pairs may be the same type or different types.
	/// </summary>
	public static BonusResult bd_m03()
	{
		var beds = Find("Bed2Plant", 4);
		var specials = Find("SpecialPlant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType == specials.ByID(2).PlantType && 
			   specials.ByID(3).PlantType == specials.ByID(4).PlantType && 
			   beds.ByID(1).PlantType == beds.ByID(2).PlantType &&
			   beds.ByID(3).PlantType == beds.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Water plants 1-2 must match and 3-4 must match. The pairs are free to share a type.
	/// </summary>
	public static BonusResult bd_m04()
	{
		var waters = Find("WaterPlant", 4);
		if(AreAllPlanted(waters))
		{
			if(waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(3).PlantType == waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Six water plants are read as two rows, 1-3 and 4-6, with no two neighbours in a row
	/// matching. The loop runs twice: index 1 checks pairs (1,2) and (4,5), and index 2 checks
	/// (2,3) and (5,6).
	/// </summary>
	public static BonusResult bd_m05()
	{
		var plants = Find("WaterPlant", 6);
		if(AreAllPlanted(plants))
		{
			for(int index = 1; index <= 2; index++)
			{
				// Plants 3 and 4 are never compared, so the rows are independent.
				if(plants.ByID(index).PlantType == plants.ByID(index+1).PlantType || plants.ByID(index+3).PlantType == plants.ByID(index+4).PlantType)
				{
					return BonusResult.Fail;
				}
			}
			return BonusResult.Complete;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Walks four pots and four waters in order and fails as soon as two neighbours in either line
	/// share a type. Index 3 compares slots 3 and 4, which is why the loop stops at 3.
	/// </summary>
	public static BonusResult bd_m07()
	{
		var pots = Find("PotPlant", 4);
		var waters = Find("WaterPlant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(waters))
		{
			for(int index = 1; index <= 3; index++)
			{
				if(pots.ByID(index).PlantType == pots.ByID(index+1).PlantType ||
				   waters.ByID(index).PlantType == waters.ByID(index+1).PlantType)
				{
					return BonusResult.Fail;
				}
			}
			return BonusResult.Complete;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Treats twelve pots as three rows of four (1-4, 5-8, 9-12) and accepts two layouts. The first
	/// branch is chosen when the rows start with different types, and the second when the first row
	/// holds no matching neighbours.
	/// </summary>
	public static BonusResult bd_m08()
	{
		var plants = Find("PotPlant", 12);
		if(AreAllPlanted(plants))
		{
			bool isCorrect = true;
			// First layout: each row is a single type and the rows differ from their neighbours.
			// Rows 1 and 3 are not compared, so A-row, B-row, A-row passes. The loop checks the
			// three neighbour pairs inside each row.
			if(plants.ByID(1).PlantType != plants.ByID(5).PlantType && plants.ByID(5).PlantType != plants.ByID(9).PlantType)
			{
				for(int index = 1; index <= 3; index++)
				{
					if(plants.ByID(index).PlantType != plants.ByID(index+1).PlantType)
					{
						isCorrect = false;
					}
					if(plants.ByID(index+4).PlantType != plants.ByID(index+5).PlantType)
					{
						isCorrect = false;
					}
					if(plants.ByID(index+8).PlantType != plants.ByID(index+9).PlantType)
					{
						isCorrect = false;
					}
				}
			}
			else if(plants.ByID(1).PlantType != plants.ByID(2).PlantType && plants.ByID(2).PlantType != plants.ByID(3).PlantType && plants.ByID(3).PlantType != plants.ByID(4).PlantType)
			{
				for(int index = 1; index <= 5; index += 4)
				{
					if(plants.ByID(index).PlantType != plants.ByID(index+4).PlantType)
					{
						isCorrect = false;
					}
					if(plants.ByID(index+1).PlantType != plants.ByID(index+5).PlantType)
					{
						isCorrect = false;
					}
					if(plants.ByID(index+2).PlantType != plants.ByID(index+6).PlantType)
					{
						isCorrect = false;
					}
					if(plants.ByID(index+3).PlantType != plants.ByID(index+7).PlantType)
					{
						isCorrect = false;
					}
				}
			}
			else isCorrect = false;
			if(isCorrect) return BonusResult.Complete;
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Neighbouring plants within each group of pots, beds, waters and specials must differ. Only
	/// neighbours are compared, so slots 1 and 3 of a group may match.
	/// </summary>
	public static BonusResult bd_m09()
	{
		var pots = Find("PotPlant", 3);
		var beds = Find("Bed2Plant", 2);
		var waters = Find("WaterPlant", 3);
		var specials = Find("SpecialPlant", 3);
		if(AreAllPlanted(pots) && AreAllPlanted(beds) && AreAllPlanted(waters) && AreAllPlanted(specials))
		{
			if(pots.ByID(1).PlantType != pots.ByID(2).PlantType && pots.ByID(2).PlantType != pots.ByID(3).PlantType &&
			   beds.ByID(1).PlantType != beds.ByID(2).PlantType &&
			   waters.ByID(1).PlantType != waters.ByID(2).PlantType && waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType && specials.ByID(2).PlantType != specials.ByID(3).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	public static BonusResult bd_m11()
	{
		var beds = Find("Bed2Plant", 2);
		var specials = Find("SpecialPlant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(specials))
		{
			if(beds.ByID(1).PlantType == beds.ByID(2).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(3).PlantType != specials.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Of eight special plants, 1-3 must share a type and 6-7 must match. Plants 4, 5 and 8 are not
	/// compared, though they still have to be planted before anything but Neutral is returned.
	/// </summary>
	public static BonusResult bd_s01()
	{
		var specials = Find("Special3Plant", 8);
		if(AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType == specials.ByID(2).PlantType && specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(6).PlantType == specials.ByID(7).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Counts the first two special types over six plants and the first two bed types over four.
	/// Every count must be even, and zero counts as even.
	/// </summary>
	public static BonusResult bd_s02()
	{
		var beds = Find("Bed3Plant", 4);
		var specials = Find("Special3Plant", 6);
		if(AreAllPlanted(beds) && AreAllPlanted(specials))
		{
			var specials1 = 0;
			var specials2 = 0;
			var beds1 = 0;
			var beds2 = 0;
			for(int index = 1; index <= 6; index++)
			{
				if(specials.ByID(index).PlantType == "Special3Plant1") specials1++;
				else if(specials.ByID(index).PlantType == "Special3Plant2") specials2++;
			}
			for(int index = 1; index <= 4; index++)
			{
				if(beds.ByID(index).PlantType == "Bed3Plant1") beds1++;
				else if(beds.ByID(index).PlantType == "Bed3Plant2") beds2++;
			}
			// For example, beds Bed3Plant1 ×2 and Bed3Plant2 ×2 give 2 and 2, which are even. One
			// of each type plus two of an uncounted type gives 1 and 1 and fails.
			if(specials1 % 2 == 0 && specials2 % 2 == 0 && beds1 % 2 == 0 && beds2 % 2 == 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Only beds 1-3 are counted by type. Beds 4-7 are checked separately as two pairs that must
	/// differ.
	/// </summary>
	public static BonusResult bd_s03()
	{
		var beds = Find("Bed3Plant", 7);
		var waters = Find("Water3Plant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(waters))
		{
			var waters1 = 0;
			var waters2 = 0;
			var beds1 = 0;
			var beds2 = 0;
			for(int index = 1; index <= 4; index++)
			{
				if(waters.ByID(index).PlantType == "Water3Plant1") waters1++;
				else if(waters.ByID(index).PlantType == "Water3Plant2") waters2++;
			}
			for(int index = 1; index <= 3; index++)
			{
				if(beds.ByID(index).PlantType == "Bed3Plant1") beds1++;
				else if(beds.ByID(index).PlantType == "Bed3Plant2") beds2++;
			}
			// The product is non-zero only when every one of the four counts is at least 1. That
			// means water types 1 and 2 each appear among waters 1-4, and bed types 1 and 2 each
			// appear among beds 1-3. With counts of at most 4, the product cannot overflow.
			if(beds.ByID(4).PlantType != beds.ByID(5).PlantType && beds.ByID(6).PlantType != beds.ByID(7).PlantType &&
			   waters1 * waters2 * beds1 * beds2 != 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Six special plants must be four of one type followed by two of another (1-4 equal, 4≠5, 5-6
	/// equal). The four waters must be two pairs of different types.
	/// </summary>
	public static BonusResult bd_s04()
	{
		var waters = Find("Water3Plant", 4);
		var specials = Find("Special3Plant", 6);
		if(AreAllPlanted(waters) && AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(4).PlantType &&
			   specials.ByID(4).PlantType != specials.ByID(5).PlantType &&
			   specials.ByID(5).PlantType == specials.ByID(6).PlantType &&
			   waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType == waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Every group is checked for sameness only. Specials split into a pair (1-2) and a triple
	/// (3-5), and the two waters and the two beds must each match. The pair and the triple may
	/// share a type.
	/// </summary>
	public static BonusResult bd_s05()
	{
		var beds = Find("Bed3Plant", 2);
		var waters = Find("Water3Plant", 2);
		var specials = Find("Special3Plant", 5);
		if(AreAllPlanted(beds) && AreAllPlanted(waters) && AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(4).PlantType &&
			   specials.ByID(4).PlantType == specials.ByID(5).PlantType &&
			   waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   beds.ByID(1).PlantType == beds.ByID(2).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Every one of the five counters must be non-zero, so the product test passes only if both
	/// named special types appear among the ten specials and all three bed types appear among the
	/// five beds.
	/// </summary>
	public static BonusResult bd_s07()
	{
		var beds = Find("Bed3Plant", 5);
		var specials = Find("Special3Plant", 10);
		if(AreAllPlanted(beds) && AreAllPlanted(specials))
		{
			var specials1 = 0;
			var specials2 = 0;
			var beds1 = 0;
			var beds2 = 0;
			var beds3 = 0;
			for(int index = 1; index <= 10; index++)
			{
				if(specials.ByID(index).PlantType == "Special3Plant1") specials1++;
				else if(specials.ByID(index).PlantType == "Special3Plant2") specials2++;
			}
			for(int index = 1; index <= 5; index++)
			{
				if(beds.ByID(index).PlantType == "Bed3Plant1") beds1++;
				else if(beds.ByID(index).PlantType == "Bed3Plant2") beds2++;
				else if(beds.ByID(index).PlantType == "Bed3Plant3") beds3++;
			}
			if(specials1 * specials2 * beds1 * beds2 * beds3 != 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Waters must be a run of three then a run of two of another type. Beds must be two pairs of
	/// different types.
	/// </summary>
	public static BonusResult bd_s08()
	{
		var beds = Find("Bed3Plant", 4);
		var waters = Find("Water3Plant", 5);
		if(AreAllPlanted(beds) && AreAllPlanted(waters))
		{
			if(waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType == waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType != waters.ByID(4).PlantType &&
			   waters.ByID(4).PlantType == waters.ByID(5).PlantType &&
			   beds.ByID(1).PlantType == beds.ByID(2).PlantType &&
			   beds.ByID(2).PlantType != beds.ByID(3).PlantType &&
			   beds.ByID(3).PlantType == beds.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Among waters, 1-2-3 must have no matching neighbours and 4-5 must differ, while 3 and 4 are
	/// not compared. Among specials only 2 and 3 are compared, and special 1 just has to be
	/// planted.
	/// </summary>
	public static BonusResult bd_s09()
	{
		var waters = Find("Water3Plant", 5);
		var specials = Find("Special3Plant", 3);
		if(AreAllPlanted(waters) && AreAllPlanted(specials))
		{
			if(waters.ByID(1).PlantType != waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(4).PlantType != waters.ByID(5).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Each of the three counted types must appear 0, 3 or 6 times among six plants. Valid patterns
	/// are all six alike or two types three each, for example 3 and 3 with the third count 0.
	/// </summary>
	public static BonusResult bd_s10()
	{
		var specials = Find("Special3Plant", 6);
		if(AreAllPlanted(specials))
		{
			var specials1 = 0;
			var specials2 = 0;
			var specials3 = 0;
			for(int index = 1; index <= 6; index++)
			{
				if(specials.ByID(index).PlantType == "Special3Plant1") specials1++;
				else if(specials.ByID(index).PlantType == "Special3Plant2") specials2++;
				else if(specials.ByID(index).PlantType == "Special3Plant3") specials3++;
			}
			if(specials1 % 3 == 0 && specials2 % 3 == 0 && specials3 % 3 == 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Every counted type must appear zero times or an odd number of times. With four waters, 3+1
	/// passes, while 2+2 and 2+1+1 fail. With three beds, 3 or 1+1+1 pass, and 2+1 fails.
	/// </summary>
	public static BonusResult bd_s11()
	{
		var beds = Find("Bed3Plant", 3);
		var waters = Find("Water3Plant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(waters))
		{
			var waters1 = 0;
			var waters2 = 0;
			var waters3 = 0;
			var beds1 = 0;
			var beds2 = 0;
			var beds3 = 0;
			for(int index = 1; index <= 4; index++)
			{
				if(waters.ByID(index).PlantType == "Water3Plant1") waters1++;
				else if(waters.ByID(index).PlantType == "Water3Plant2") waters2++;
				else if(waters.ByID(index).PlantType == "Water3Plant3") waters3++;
			}
			for(int index = 1; index <= 3; index++)
			{
				if(beds.ByID(index).PlantType == "Bed3Plant1") beds1++;
				else if(beds.ByID(index).PlantType == "Bed3Plant2") beds2++;
				else if(beds.ByID(index).PlantType == "Bed3Plant3") beds3++;
			}
			if((waters1 == 0 || waters1 % 2 != 0) &&
			   (waters2 == 0 || waters2 % 2 != 0) &&
			   (waters3 == 0 || waters3 % 2 != 0) &&
			   (beds1 == 0 || beds1 % 2 != 0) &&
			   (beds2 == 0 || beds2 % 2 != 0) &&
			   (beds3 == 0 || beds3 % 2 != 0))
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Eight pots must be two uniform blocks of four (1-4 and 5-8) of different types.
	/// </summary>
	public static BonusResult bd_g01()
	{
		var pots = Find("Pot4Plant", 8);
		if(AreAllPlanted(pots))
		{
			if(pots.ByID(1).PlantType == pots.ByID(2).PlantType &&
			   pots.ByID(2).PlantType == pots.ByID(3).PlantType &&
			   pots.ByID(3).PlantType == pots.ByID(4).PlantType &&
			   pots.ByID(1).PlantType != pots.ByID(5).PlantType &&
			   pots.ByID(5).PlantType == pots.ByID(6).PlantType &&
			   pots.ByID(6).PlantType == pots.ByID(7).PlantType &&
			   pots.ByID(7).PlantType == pots.ByID(8).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Pots 1-3 must each differ from the pot three slots later, and waters 1-2 from the water two
	/// slots later. Plants in the same half may share a type.
	/// </summary>
	public static BonusResult bd_g02()
	{
		var pots = Find("Pot4Plant", 6);
		var waters = Find("Water4Plant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(waters))
		{
			if(pots.ByID(1).PlantType != pots.ByID(4).PlantType &&
			   pots.ByID(2).PlantType != pots.ByID(5).PlantType &&
			   pots.ByID(3).PlantType != pots.ByID(6).PlantType &&
			   waters.ByID(1).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Pots and waters each form a pair, a change of type, and then a second pair: A A B B.
	/// </summary>
	public static BonusResult bd_g03()
	{
		var pots = Find("Pot4Plant", 4);
		var waters = Find("Water4Plant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(waters))
		{
			if(pots.ByID(1).PlantType == pots.ByID(2).PlantType &&
			   pots.ByID(2).PlantType != pots.ByID(3).PlantType &&
			   pots.ByID(3).PlantType == pots.ByID(4).PlantType &&
			   waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType == waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Pots form two matching pairs and specials form three matching pairs. Different pairs may
	/// share or differ in type.
	/// </summary>
	public static BonusResult bd_g04()
	{
		var pots = Find("Pot4Plant", 4);
		var specials = Find("Special4Plant", 6);
		if(AreAllPlanted(pots) && AreAllPlanted(specials))
		{
			if(pots.ByID(1).PlantType == pots.ByID(2).PlantType &&
			   pots.ByID(3).PlantType == pots.ByID(4).PlantType &&
			   specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(4).PlantType &&
			   specials.ByID(5).PlantType == specials.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Both counts over eight waters must be even. The == 0 branch changes nothing, since zero
	/// already passes % 2 == 0.
	/// </summary>
	public static BonusResult bd_g05()
	{
		var waters = Find("Water4Plant", 8);
		if(AreAllPlanted(waters))
		{
			var waters1 = 0;
			var waters2 = 0;
			for(int index = 1; index <= 8; index++)
			{
				if(waters.ByID(index).PlantType == "Water4Plant1") waters1++;
				else if(waters.ByID(index).PlantType == "Water4Plant2") waters2++;
			}
			// For example, 4 and 4 passes, and so does 2 and 6. Three Water4Plant1 plus five of an
			// uncounted type fails on the odd 3.
			if((waters1 == 0 || waters1 % 2 == 0) &&
			   (waters2 == 0 || waters2 % 2 == 0))
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Only the first two specials are compared, and the third only affects the planted gate.
	/// </summary>
	public static BonusResult bd_g07()
	{
		var waters = Find("Water4Plant", 2);
		var specials = Find("Special4Plant", 3);
		if(AreAllPlanted(waters) && AreAllPlanted(specials))
		{
			if(waters.ByID(1).PlantType != waters.ByID(2).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// The last branch counts every type other than the two named ones, so each plant lands in
	/// exactly one counter. Completion needs at least one of each of the three categories among the
	/// four plants, for example 2+1+1.
	/// </summary>
	public static BonusResult bd_g08()
	{
		var specials = Find("Special4Plant", 4);
		if(AreAllPlanted(specials))
		{
			var specials1 = 0;
			var specials2 = 0;
			var specials3 = 0;
			for(int index = 1; index <= 4; index++)
			{
				if(specials.ByID(index).PlantType == "Special4Plant1") specials1++;
				else if(specials.ByID(index).PlantType == "Special4Plant2") specials2++;
				else specials3++;
			}
			if(specials1 != 0 && specials2 != 0 && specials3 != 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Six waters must be a run of three followed by a run of three of another type.
	/// </summary>
	public static BonusResult bd_g09()
	{
		var waters = Find("Water4Plant", 6);
		if(AreAllPlanted(waters))
		{
			if(waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType == waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType != waters.ByID(4).PlantType &&
			   waters.ByID(4).PlantType == waters.ByID(5).PlantType &&
			   waters.ByID(5).PlantType == waters.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Each of the three groups of three must be uniform. The groups may all share one type or
	/// differ.
	/// </summary>
	public static BonusResult bd_g10()
	{
		var pots = Find("Pot4Plant", 3);
		var waters = Find("Water4Plant", 3);
		var specials = Find("Special4Plant", 3);
		if(AreAllPlanted(waters) && AreAllPlanted(pots) && AreAllPlanted(specials))
		{
			if(pots.ByID(1).PlantType == pots.ByID(2).PlantType &&
			   pots.ByID(2).PlantType == pots.ByID(3).PlantType &&
			   waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType == waters.ByID(3).PlantType &&
			   specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Sorts all fifteen plants into two classes using a fixed table per group, then completes only
	/// when all fifteen fall into the same class. Because each plant adds to exactly one counter,
	/// the counters always sum to 15, so 15 in one means 0 in the other.
	/// </summary>
	public static BonusResult bd_g11()
	{
		var waters3 = Find("Water3Plant", 3);
		var waters4 = Find("Water4Plant", 3);
		var specials1 = Find("SpecialPlant", 3);
		var specials3 = Find("Special3Plant", 3);
		var specials4 = Find("Special4Plant", 3);
		if(AreAllPlanted(waters3) && AreAllPlanted(waters4) && AreAllPlanted(specials1) && AreAllPlanted(specials3) && AreAllPlanted(specials4))
		{
			var specialCounter1 = 0;
			var specialCounter2 =  0;
			for(int index = 1; index <= 3; index++)
			{
				// The branch order fixes each plant's class. For example, Special3Plant1 goes to
				// counter 2, while both Water4Plant1 and Water4Plant2 go to counter 1, and
				// changing one branch reassigns that type for the whole level.
				if(specials1.ByID(index).PlantType == "SpecialPlant1") specialCounter1++;
				else if(specials1.ByID(index).PlantType == "SpecialPlant2") specialCounter2++;
				else specialCounter1++;
				if(specials3.ByID(index).PlantType == "Special3Plant1") specialCounter2++;
				else if(specials3.ByID(index).PlantType == "Special3Plant2") specialCounter1++;
				else specialCounter2++;
				if(specials4.ByID(index).PlantType == "Special4Plant1") specialCounter1++;
				else if(specials4.ByID(index).PlantType == "Special4Plant2") specialCounter2++;
				else specialCounter1++;
				if(waters3.ByID(index).PlantType == "Water3Plant1") specialCounter1++;
				else if(waters3.ByID(index).PlantType == "Water3Plant2") specialCounter2++;
				else specialCounter1++;
				if(waters4.ByID(index).PlantType == "Water4Plant1") specialCounter1++;
				else if(waters4.ByID(index).PlantType == "Water4Plant2") specialCounter1++;
				else specialCounter2++;
			}
			if(specialCounter1 == 15 || specialCounter2 == 15)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	public static BonusResult bd_h01()
	{
		var pots = Find("Pot4Plant", 6);
		var beds = Find("Bed2Plant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(pots))
		{
			// Counts cross-group matches: pots 1-3 against pots 4-6, and beds 1-2 against beds
			// 3-4. Thanks to the else-if chain, each plant adds at most 1, so counter stays
			// between 0 and 5, and only 0 completes. Plants within the same group may share a
			// type.
			var counter = 0;
			for(int index = 1; index <= 3; index++)
			{
				if(pots.ByID(index).PlantType == pots.ByID(4).PlantType) counter++;
				else if(pots.ByID(index).PlantType == pots.ByID(5).PlantType) counter++;
				else if(pots.ByID(index).PlantType == pots.ByID(6).PlantType) counter++;
			}
			for(int index = 1; index <= 2; index++)
			{
				if(beds.ByID(index).PlantType == beds.ByID(3).PlantType) counter++;
				else if(beds.ByID(index).PlantType == beds.ByID(4).PlantType) counter++;
			}
			if(counter == 0)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Five waters are checked as pairs 1-2 and 3-4. Water 5 only has to be planted.
	/// </summary>
	public static BonusResult bd_h02()
	{
		var waters = Find("Water4Plant", 5);
		if(AreAllPlanted(waters))
		{
			if(waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(3).PlantType == waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Both groups of three must be all different types, with every pair compared, including 3
	/// against 1.
	/// </summary>
	public static BonusResult bd_h03()
	{
		var waters = Find("Water4Plant", 3);
		var specials = Find("SpecialPlant", 3);
		if(AreAllPlanted(specials) && AreAllPlanted(waters))
		{
			if(waters.ByID(1).PlantType != waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType != waters.ByID(1).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType != specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType != specials.ByID(1).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Needs specials 2, 3, 5 and 6 to share one type, and accepts three arrangements of slots 1
	/// and 4. Slot 1 can match the group while 4 differs, both can form a second matching pair, or
	/// both can differ from the group and from each other.
	/// </summary>
	public static BonusResult bd_h04()
	{
		var specials = Find("SpecialPlant", 6);
		if(AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType != specials.ByID(4).PlantType &&
			   specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(5).PlantType &&
			   specials.ByID(5).PlantType == specials.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			if(specials.ByID(1).PlantType == specials.ByID(4).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(5).PlantType &&
			   specials.ByID(5).PlantType == specials.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			// A planting where slot 4 matches the group but slot 1 does not fits none of the three
			// tests and fails.
			if(specials.ByID(1).PlantType != specials.ByID(4).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(4).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(5).PlantType &&
			   specials.ByID(5).PlantType == specials.ByID(6).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Sorts six plants into two classes. Beds of Bed2Plant1 or Bed2Plant2 and every pot except
	/// Pot4Plant1 go to counter1. Completion needs all six in counter1, so one Pot4Plant1 or one
	/// bed of another type gives Fail.
	/// </summary>
	public static BonusResult bd_h05()
	{
		var pots = Find("Pot4Plant", 2);
		var beds = Find("Bed2Plant", 4);
		if(AreAllPlanted(pots) && AreAllPlanted(beds))
		{
			var counter1 = 0;
			var counter2 = 0;
			for(int index = 1; index <= 4; index++)
			{
				if(beds.ByID(index).PlantType == "Bed2Plant1") counter1++;
				else if(beds.ByID(index).PlantType == "Bed2Plant2") counter1++;
				else counter2++;
			}
			for(int index = 1; index <= 2; index++)
			{
				if(pots.ByID(index).PlantType == "Pot4Plant1") counter2++;
				else if(pots.ByID(index).PlantType == "Pot4Plant2") counter1++;
				else counter1++;
			}
			if(counter1 == 6)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}

	/// <summary>
	/// Every type must appear zero times or an odd number of times. With three waters, three alike
	/// or all three different passes, while 2+1 fails. The two specials must be of different types,
	/// since a count of 2 fails.
	/// </summary>
	public static BonusResult bd_h07()
	{
		var waters = Find("Water4Plant", 3);
		var specials = Find("SpecialPlant", 2);
		if(AreAllPlanted(specials) && AreAllPlanted(waters))
		{
			var specials1 = 0;
			var specials2 = 0;
			var specials3 = 0;
			var waters1 = 0;
			var waters2 = 0;
			var waters3 = 0;
			// Every type other than the two named ones falls into the third counter, so two
			// different unnamed types would share a count.
			for(int index = 1; index <= 3; index++)
			{
				if(waters.ByID(index).PlantType == "Water4Plant1") waters1++;
				else if(waters.ByID(index).PlantType == "Water4Plant2") waters2++;
				else waters3++;
			}
			for(int index = 1; index <= 2; index++)
			{
				if(specials.ByID(index).PlantType == "SpecialPlant1") specials1++;
				else if(specials.ByID(index).PlantType == "SpecialPlant2") specials2++;
				else specials3++;
			}
			if((waters1 == 0 || waters1 % 2 != 0) &&
			   (waters2 == 0 || waters2 % 2 != 0) &&
			   (waters3 == 0 || waters3 % 2 != 0) &&
			   (specials1 == 0 || specials1 % 2 != 0) &&
			   (specials2 == 0 || specials2 % 2 != 0) &&
			   (specials3 == 0 || specials3 % 2 != 0))
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}
	
	/// <summary>
	/// All four special plants must share one type.
	/// </summary>
	public static BonusResult bd_h08()
	{
		var specials = Find("SpecialPlant", 4);
		if(AreAllPlanted(specials))
		{
			if(specials.ByID(1).PlantType == specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType == specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType == specials.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}
	
	/// <summary>
	/// The two beds must match, and waters form two matching pairs (1-2 and 3-4) that may or may
	/// not share a type.
	/// </summary>
	public static BonusResult bd_h09()
	{
		var beds = Find("Bed2Plant", 2);
		var waters = Find("Water4Plant", 4);
		if(AreAllPlanted(beds) && AreAllPlanted(waters))
		{
			if(beds.ByID(1).PlantType == beds.ByID(2).PlantType &&
			   waters.ByID(1).PlantType == waters.ByID(2).PlantType &&
			   waters.ByID(3).PlantType == waters.ByID(4).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}
	
	/// <summary>
	/// Each of the three groups of three must have three distinct types, with all three pairs
	/// compared in each group.
	/// </summary>
	public static BonusResult bd_h10()
	{
		var pots = Find("Pot4Plant", 3);
		var waters = Find("Water4Plant", 3);
		var specials = Find("SpecialPlant", 3);
		if(AreAllPlanted(pots) && AreAllPlanted(specials) && AreAllPlanted(waters))
		{
			if(pots.ByID(1).PlantType != pots.ByID(2).PlantType &&
			   pots.ByID(2).PlantType != pots.ByID(3).PlantType &&
			   pots.ByID(3).PlantType != pots.ByID(1).PlantType &&
			   waters.ByID(1).PlantType != waters.ByID(2).PlantType &&
			   waters.ByID(2).PlantType != waters.ByID(3).PlantType &&
			   waters.ByID(3).PlantType != waters.ByID(1).PlantType &&
			   specials.ByID(1).PlantType != specials.ByID(2).PlantType &&
			   specials.ByID(2).PlantType != specials.ByID(3).PlantType &&
			   specials.ByID(3).PlantType != specials.ByID(1).PlantType)
			{
				return BonusResult.Complete;
			}
			else return BonusResult.Fail;
		}
		return BonusResult.Neutral;
	}
}
