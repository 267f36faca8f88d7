/// <summary>
/// What a power-up card improves; PowerUpManager applies it to weapons, the player or the workers.
/// </summary>
public enum PowerUpCategory { Weapon, MainCharacter, Worker }
