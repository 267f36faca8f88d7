/// <summary>
/// Where a tutorial step's prompt sits on the screen.
/// </summary>
public enum PromptPosition { TopRight, TopLeft, BottomRight, BottomLeft, Center }
