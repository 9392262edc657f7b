/// <summary>
/// Raycast direction bits LEFT 1, FORWARD 2, RIGHT 4; ALL ORs them to 7.
/// </summary>
public enum SteeringRaycastOption
{
	ALL = LEFT | FORWARD | RIGHT,
	LEFT = 1 << 0,
	FORWARD = 1 << 1,
	RIGHT = 1 << 2,
}
