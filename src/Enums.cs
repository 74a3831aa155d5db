using UnityEngine;

/// <summary>
/// Resource kinds of gatherable bases; each maps to one resource counter.
/// </summary>
public enum BaseTypes{
	food,wood,stone
}

public enum EnemytBehaviour{
	attackToPlayer,attackToPlayerAsset,randomWalking,hittingRandomBase,buildingItsFarm,
}
