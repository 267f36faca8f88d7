/// <summary>
/// Build indices of the scenes the code loads by number.
/// </summary>
public enum SceneTable { MatchScene = 2 }
