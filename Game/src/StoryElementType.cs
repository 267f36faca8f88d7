/// <summary>
/// The kind of a story element: a picture, or a line of text with its typing sound.
/// </summary>
public enum StoryElementType { Image, Text }
