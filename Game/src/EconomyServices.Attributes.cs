/// <summary>
/// The attribute sets RefreshRemoteConfig sends with each Remote Config fetch. The game targets no
/// user or app segments, so both are empty.
/// </summary>
public partial class EconomyServices
{
    public struct UserAttributes { }
    public struct AppAttributes { }
}
