/// <summary>
/// Events a tank sends to its CallBackFunction.
/// </summary>
public enum TK_EVENT {
	OnHello,
	OnCollision,
	OnReadyToFire,
	OnOutOfGas,
	OnMoveDone,
	OnHit,
	OnOutOfAmmo,
	OnGetItem,
	OnDetectTank,
	OnDetectItem,
	OnBye
}

/// <summary>
/// The part of a tank that a shell hits; Unknown when the hit collider is none of the named parts.
/// </summary>
public enum TK_HIT_PART {
	Unknown,
	Body,
	Turret,
	LeftTrack,
	RightTrack
}

/// <summary>
/// The side of the part that a shell hits.
/// </summary>
public enum TK_HIT_REGION {
	Front,
	Left,
	Right,
	Rear
}
