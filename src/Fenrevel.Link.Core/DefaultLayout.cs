/*
 * Describes the starting docking layout as two columns, each holding one tab group with a single
 * pane of the type set in Left or Right.
 */
using System.Windows;
using Fenrevel.RennoVex.Wpf;

namespace Fenrevel.Link.Core
{
    public sealed class DefaultLayout
    {
        public IPaneType Left { get; set; }

        public IPaneType Right { get; set; }
        
        public LayoutDefinition ToLayoutDefinition()
        {
            // Both sides are 1 star, so they split the width evenly, each taking half; a null Left
            // or Right is handed to PaneFactory as is.
            return new LayoutDefinition
            {
                LeftAnchoredWidth = new GridLength(1, GridUnitType.Star),
                RightAnchoredWidth = new GridLength(1, GridUnitType.Star),
                LeftAnchoredPanes =
                {
                    new PaneFactoryAnchorableGroup(
                        new PaneFactoryTabGroup(
                            new PaneFactory(Left)))
                },
                RightAnchoredPanes =
                {
                    new PaneFactoryAnchorableGroup(
                        new PaneFactoryTabGroup(
                            new PaneFactory(Right))),
                }
            };
        }
    }
}
