/// <summary>
/// Indices into CursorManager's cursor sprites: 0 is the default and 1 the combat aim cursor.
/// </summary>
public static class CursorTypes
{
    public const int CanInteract = 2;
}
