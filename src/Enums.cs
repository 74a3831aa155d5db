/*
 * Enumerations shared by the game: resource kinds, enemy behaviour modes, game states, buildable
 * farm item kinds and gun kinds.
 */
using UnityEngine;

public enum BaseTypes{
	food,wood,stone
}

public enum EnemytBehaviour{
	attackToPlayer,attackToPlayerAsset,randomWalking,hittingRandomBase,buildingItsFarm,
}

public enum GameState{
	MainMenu,InGame,GameOver
}

public enum FarmItemTypes{
	food,food2,armor,armor2,spikes,spikes2,windmill,windmill2,mine
}

public enum GunTypes{
	initial,secondSmall,secondLarge
}
