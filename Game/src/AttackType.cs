/// <summary>
/// How a tower's attack lands; TurretBase switches on it.
/// </summary>
public enum AttackType { SingleTarget, AoE, Magic, Deployable }
