/*
 * Chooses whether a GUI is launched and, if so, foreground or background.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum LaunchGui
    {
        No,
        InForeground,
        InBackground
    }
}
