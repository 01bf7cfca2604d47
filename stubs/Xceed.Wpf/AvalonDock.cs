// Stand-in for Xceed AvalonDock (Xceed.Wpf.AvalonDock), which the registry here does not serve: the
// members the product calls, holding the layout model; the docking manager draws no panes.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
        private object _activeContent;

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public event EventHandler LayoutChanged;

        public LayoutRoot Layout { get; }

        public object ActiveContent
        {
            get => _activeContent;
            set
            {
                _activeContent = value;
                LayoutChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
    }

    public interface ILayoutAnchorablePane : ILayoutElement
    {
        bool IsVisible { get; }
    }

    public abstract class LayoutElement : DependencyObject, ILayoutElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        IEnumerable<ILayoutElement> ILayoutElement.Children => ChildElements;

        protected virtual IEnumerable<ILayoutElement> ChildElements => Enumerable.Empty<ILayoutElement>();

        public BindingExpressionBase SetBinding(DependencyProperty property, BindingBase binding) => BindingOperations.SetBinding(this, property, binding);

        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public abstract class LayoutGroup<T> : LayoutElement where T : ILayoutElement
    {
        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        public Orientation Orientation { get; set; }

        protected override IEnumerable<ILayoutElement> ChildElements => Children.Cast<ILayoutElement>();
    }

    public class LayoutPanel : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutDocumentPaneGroup : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
    }

    public class LayoutAnchorablePaneGroup : LayoutGroup<ILayoutElement>
    {
        public GridLength DockWidth { get; set; }
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>, ILayoutAnchorablePane
    {
        public bool IsVisible => Children.Any(c => c.IsVisible);
    }

    public class LayoutAnchorSide : LayoutGroup<ILayoutElement>
    {
    }

    public abstract class LayoutFloatingWindow : LayoutGroup<ILayoutElement>
    {
        public void RemoveChild(ILayoutElement element) => Children.Remove(element);
    }

    public class LayoutAnchorableFloatingWindow : LayoutFloatingWindow
    {
        public LayoutAnchorablePaneGroup RootPanel { get; set; } = new LayoutAnchorablePaneGroup();

        public bool IsValid => RootPanel != null;

        public bool IsSinglePane => RootPanel.Descendents().OfType<ILayoutAnchorablePane>().Count(p => p.IsVisible) == 1;

        protected override IEnumerable<ILayoutElement> ChildElements => new ILayoutElement[] { RootPanel };
    }

    public class LayoutRoot : LayoutElement
    {
        public LayoutPanel RootPanel { get; set; } = new LayoutPanel();

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; } = new ObservableCollection<LayoutFloatingWindow>();

        public LayoutAnchorSide LeftSide { get; } = new LayoutAnchorSide();

        public LayoutAnchorSide TopSide { get; } = new LayoutAnchorSide();

        public LayoutAnchorSide RightSide { get; } = new LayoutAnchorSide();

        public LayoutAnchorSide BottomSide { get; } = new LayoutAnchorSide();

        public ObservableCollection<LayoutAnchorable> Hidden { get; } = new ObservableCollection<LayoutAnchorable>();

        protected override IEnumerable<ILayoutElement> ChildElements =>
            new ILayoutElement[] { RootPanel, LeftSide, TopSide, RightSide, BottomSide }.Concat(FloatingWindows).Concat(Hidden);
    }

    public abstract class LayoutContent : LayoutElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(LayoutContent), new PropertyMetadata(null));

        private bool _isActive;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string ContentId { get; set; }

        public object Content { get; set; }

        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(nameof(IsActive));
                }
            }
        }
    }

    public class LayoutAnchorable : LayoutContent
    {
        public event EventHandler<CancelEventArgs> Hiding;

        public bool CanHide { get; set; } = true;

        public bool IsHidden { get; private set; }

        public bool IsVisible => !IsHidden;

        public void Show() => IsHidden = false;

        public void Hide()
        {
            var e = new CancelEventArgs();
            Hiding?.Invoke(this, e);
            IsHidden |= !e.Cancel;
        }

        public void Close() => IsHidden = true;
    }

    public static class ExtensionMethods
    {
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            foreach (var child in element.Children.Where(c => c != null))
            {
                yield return child;
                foreach (var descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public sealed class LayoutSerializationCallbackEventArgs : CancelEventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model, object previousContent)
        {
            Model = model;
            Content = previousContent;
        }

        public LayoutContent Model { get; }

        public object Content { get; set; }
    }

    /// <summary>
    /// Writes and reads the content ids and titles of the manager's panes.
    /// </summary>
    public sealed class XmlLayoutSerializer
    {
        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            _manager = manager;
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public void Serialize(string filePath)
        {
            var contents = _manager.Layout.Descendents().OfType<LayoutAnchorable>();
            new System.Xml.Linq.XElement("LayoutRoot", contents.Select(c => new System.Xml.Linq.XElement("LayoutAnchorable",
                new System.Xml.Linq.XAttribute("ContentId", c.ContentId ?? string.Empty),
                new System.Xml.Linq.XAttribute("Title", c.Title ?? string.Empty)))).Save(filePath);
        }

        public void Deserialize(string filePath)
        {
            var pane = new LayoutAnchorablePane();
            foreach (var element in System.Xml.Linq.XElement.Load(filePath).Elements("LayoutAnchorable"))
            {
                var anchorable = new LayoutAnchorable { ContentId = (string)element.Attribute("ContentId"), Title = (string)element.Attribute("Title") };
                var e = new LayoutSerializationCallbackEventArgs(anchorable, null);
                LayoutSerializationCallback?.Invoke(this, e);
                if (!e.Cancel)
                {
                    anchorable.Content = e.Content;
                    pane.Children.Add(anchorable);
                }
            }

            _manager.Layout.RootPanel.Children.Add(pane);
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutItem : FrameworkElement
    {
        public LayoutContent LayoutElement { get; set; }
    }

    public class LayoutAnchorableItem : LayoutItem
    {
        public LayoutAnchorableItem()
        {
            HideCommand = new HideCommandImpl(this);
        }

        public bool CanHide => (LayoutElement as LayoutAnchorable)?.CanHide ?? false;

        public ICommand HideCommand { get; }

        private sealed class HideCommandImpl(LayoutAnchorableItem item) : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => item.CanHide;

            public void Execute(object parameter) => (item.LayoutElement as LayoutAnchorable)?.Hide();
        }
    }

    public class LayoutDocumentTabItem : Control
    {
        public LayoutItem LayoutItem { get; set; }
    }

    public class LayoutAnchorableTabItem : Control
    {
        public LayoutItem LayoutItem { get; set; }
    }

    public class LayoutGridResizerControl : Thumb
    {
    }

    public class LayoutAnchorableFloatingWindowControl : Window
    {
        public ILayoutElement Model { get; set; }
    }
}
