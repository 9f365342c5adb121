/*
 * Named states whose values are distinct powers of two, so bits combine.
 */
namespace Components.UI.LiveStory
{
    public enum StateType
    {
        None = 0,
        ShowTitle = 1,
        ShowDescription = 2,
        ShowSegment = 4,
        CueName = 8,
        Info = 16,
        Command = 32,
    };
}
