using System.Linq;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Fenrevel.Wpf.Behaviors
{
    public static class AttachedBehavior
    {
        /// <summary>
        /// The first behaviour of the given type attached to the object, or null.
        /// </summary>
        public static T GetBehavior<T>(this DependencyObject source) where T : Behavior
        {
            return Interaction.GetBehaviors(source).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Attaches a behaviour made by create when enable is set and none of its type is there yet;
        /// removes the attached one of that type when enable is clear.
        /// </summary>
        public static void SetBehavior<T>(this DependencyObject source, bool enable, Func<T> create) where T : Behavior
        {
            var behaviors = Interaction.GetBehaviors(source);
            var attached = behaviors.OfType<T>().FirstOrDefault();
            if (enable && attached is null)
            {
                behaviors.Add(create());
            }
            else if (!enable && attached is not null)
            {
                behaviors.Remove(attached);
            }
        }
    }
}
