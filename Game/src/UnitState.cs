/// <summary>
/// A unit's current activity; UnitBase moves it while Moving and drops back to Idle on arrival.
/// </summary>
public enum UnitState { Idle, Moving, Working, Attacking }
