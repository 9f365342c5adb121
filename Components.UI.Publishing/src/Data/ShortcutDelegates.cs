namespace Components.UI.Publishing.Data
{
    /// <summary>
    /// Represents the method that will handle the ShortcutTriggered event that is raised when a shortcut keyboard command is pressed.
    /// </summary>
    public delegate void ShortcutTriggeredEvent();

    /// <summary>
    /// Represents the method that will handle the ShortcutToggled event that is raised when a shortcut key is pressed that changes the state of
    /// the Header(minimized vs restored).
    /// </summary>
    public delegate void ShortcutToggledEvent(bool result);
}
