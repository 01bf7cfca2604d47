namespace Fenrevel.Wpf.Extensions
{
    /// <summary>
    /// IconSet and UpdatePromptWindow import this namespace but call none of its members.
    /// </summary>
    public static class WpfExtensions
    {
    }
}
