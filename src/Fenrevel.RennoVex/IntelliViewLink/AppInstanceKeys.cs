/*
 * Exposes one fixed key string through a static get-only property.
 */
namespace Fenrevel.RennoVex.IntelliViewLink;

public static class AppInstanceKeys
{
    public static string Link { get; } = "IntelliViewLink";
}
