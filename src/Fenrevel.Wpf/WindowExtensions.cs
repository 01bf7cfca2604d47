using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public static class FenrevelWindowExtensions
    {
        /// <summary>
        /// The active window of the application, else its main window; never the window itself.
        /// </summary>
        public static Window GetDefaultOwner(this Window source)
        {
            var windows = Application.Current?.Windows.OfType<Window>().Where(w => w != source && w.IsVisible).ToList();
            var owner = windows?.FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            return owner == source || owner?.IsVisible != true ? null : owner;
        }

        /// <summary>
        /// Runs the action on the application's dispatcher once it is idle.
        /// </summary>
        public static void OnIdle(this Application source, Action action)
        {
            source?.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Visual-tree ancestors, nearest first.
        /// </summary>
        public static IEnumerable<DependencyObject> GetAncestors(this DependencyObject source)
        {
            for (var parent = GetParent(source); parent != null; parent = GetParent(parent))
            {
                yield return parent;
            }
        }

        /// <summary>
        /// Visual-tree descendants, depth first.
        /// </summary>
        public static IEnumerable<DependencyObject> GetDescendents(this DependencyObject source)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(source); i++)
            {
                var child = VisualTreeHelper.GetChild(source, i);
                yield return child;
                foreach (var descendent in child.GetDescendents())
                {
                    yield return descendent;
                }
            }
        }

        public static T FindLogicalAncestor<T>(this DependencyObject source) where T : DependencyObject
        {
            for (var parent = LogicalTreeHelper.GetParent(source); parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent is T ancestor)
                {
                    return ancestor;
                }
            }

            return null;
        }

        private static DependencyObject GetParent(DependencyObject source) =>
            source is Visual or System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
    }
}
