using System.Windows;

namespace Fenrevel.Wpf.Displays
{
    public enum DisplayOrientation
    {
        Landscape,
        Portrait
    }

    /// <summary>
    /// The main display, in device-independent units.
    /// </summary>
    public static class Main
    {
        public static Rect ScaledBounds => new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);

        public static DisplayOrientation Orientation => ScaledBounds.Width >= ScaledBounds.Height ? DisplayOrientation.Landscape : DisplayOrientation.Portrait;
    }
}
