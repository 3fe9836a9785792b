using UnityEngine;

// Used to differentiate different AI classes.
[System.Serializable]
public enum CatLVL1NPC_Stages 
{
	WaitingProspero,
	LeadingProspero,
	CatBehaviour,
	NoAction
}

[System.Serializable]
public enum ControllerType
{
	User,
	Ai
}

[System.Serializable]
public enum Direction
{
	Left, 
	Right,
	Up,
	Down
}

[System.Serializable]
public enum DoorState
{
	Open,
	Close
}

[System.Serializable]
public enum GaugeType
{
	Health,
	Stamina
}

[System.Serializable]
public enum PotionType
{
	Wings,
	Fireball,
	HealthPotion
}

[System.Serializable]
public enum Inv_ItemType{
	/// <summary>
	/// Explicit values keep each item's number fixed if entries are reordered or inserted.
	/// </summary>
	Empty = 0,
	Health_Potion = 1,
	Poison = 2,
	Fireball_Potion = 3,
	MothWings_Potion = 4,
  Apple = 5,
  Key = 6,
  Griffin_Key = 7,
  EvilJarLid = 8,
  Sword = 9,
  Bow = 10,
  Bomb = 11
}

[System.Serializable]
public enum TriggerState{
	On,
	Off
}

[System.Serializable]
public enum ObjType{
	Smoke,
	PunchEffect,
	SweatDrop,
	GreenBubble,
	PuffDestroy,
	ExplostionSmoke,
	Fireburst,
	FW_Flash,
	FW_Pieces,
	FW_Sparks,
	HoneySlash,
	Impact,
	ImpactDouble,
	PuffPurple,
	PuffBlack,
	WaterSplash,
  /// <summary>
  /// Effect and object entries are listed by position, so reordering them changes the values stored
  /// for them in scenes and prefabs.
  /// </summary>
  PhysicsObj, // A wood crate
  PhysicsObj_Heavy,
}

[System.Serializable]
public enum RatOrPlayer{
	Rat,
	Player,
	None
}
[System.Serializable]
public enum ApplyMode{
	additive,
	absolute
}
[System.Serializable]
public enum Visibility{
	Hide,
	Show
}
[System.Serializable]
public enum SpeedType{
	Relative,
	This,
	Other
}
/// <summary>
/// BOSS STATS:
/// </summary>
[System.Serializable]
public enum RatBoss_Stages{
	/// <summary>
	/// The same four leading stages as RatLVL1Enemy_Stages and RatAIStages, but as a separate type
	/// whose values do not convert between them.
	/// </summary>
	WaitingPlayer,
	AttackingPlayer,
	StealingCat,
	DisableAI
}
[System.Serializable]
public enum RatLVL1Enemy_Stages
{
	WaitingPlayer,
	AttackingPlayer,
	StealingCat,
	DisableAI
}


//Changing states of the rat AI
[System.Serializable]
public enum RatAIStages
{
	/// <summary>
	/// New stages should be appended at the end, because inspector fields store the numeric value
	/// and an insertion would shift existing selections.
	/// </summary>
	WaitingPlayer, // Previously RatAI_1
	AttackingPlayer, // Previously RatAI_2
	StealingCat, // Previously RatAI_3
	DisableAI,
  RunWithKey, // Holds a key, the player gets knocked off their back by scary screen and runs away
  AskForKey, // The Rat asks you for a key, you can either give give it to them or run away to your base
  HoldPosition, // Holds position
  GettingBomb, // Running for a bomb
  PlacingBomb // Placed a bomb
}
//State of the shield for the rat boss
[System.Serializable]
public enum RatShield_Stages{
	HoldPosition,
	DisableAI, 
}
