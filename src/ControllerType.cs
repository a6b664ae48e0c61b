/// <summary>
/// Who plays a seat; Player.Start adds the matching Controller.
/// </summary>
public enum ControllerType {
	PLAYER,
	AI,
	NETWORK,
	TUTORIAL
}
