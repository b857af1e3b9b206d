/// <summary>
/// Count must stay last so it equals the number of events.
/// </summary>
public enum GameEvent {
	ResourceChanged, // uses args: ResourceType resourceType
	GoalUpdated,
	ObjectActionFinish,
	ObjectDestroyed,
	PlantActionFinished,
	LevelStarted,
	LevelFinished,
	GhostHunterActive, // uses args: bool isActive (ghost hunter engaged state)
	/// <summary>
	/// True means the boat arrives, false means it leaves.
	/// </summary>
	BoatArrivesLeaves, // uses args: (bool)JsonObject.valueTrue for arrives
					   //            (bool)JsonObject.valueFalse for leaves
	GhostSpawned, // uses args: (HauntedHouse)GhostHouse 
	GhostAllCleared, // uses args: (HauntedHouse)GhostHouse
	GhostCanRestartSpawn, // uses args: none
	BurglarCanRestartSpawn, // uses args: none
	BurglarNotifiesActor, // uses args: (HauntedHouse)GhostHouse
	ActorNotifiesBurglar, // uses args: (HauntedHouse)GhostHouse
	BonusFastRun, // uses args none
	BonusFastWork, // uses args none
	BonusFastStand, // uses args none
	BonusFastCash, // uses args none
	Count
};
