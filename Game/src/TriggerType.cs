/// <summary>
/// What completes a tutorial step: its proceed button, a game event (optionally showing the
/// button), entering a tagged area, a key press or a timer.
/// </summary>
public enum TriggerType { ProceedButton, EventShowButton, Event, Area, InputKey, Timer }
