/*
 * Holds the properties host currently shown in the pane and keeps publishers in step with it. A
 * publisher raising PublishProperties sets Current, which saves the previous host, updates the
 * title and tells every registered publisher, the sender included, about the new host.
 */
using System.Collections.Generic;
using Fenrevel.Core.Extensions;
using Fenrevel.RennoVex.Wpf.Properties.Controls;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.Properties.ViewModels;

public sealed class PropertiesPaneViewModel : BindableBase, IPaneTitle
{
    private IPropertiesHost? _current;
    private readonly ICollection<IPropertiesPublisher> _setters = new List<IPropertiesPublisher>();

    public PropertiesPaneViewModel()
    {
        PropertyControls = new();
    }

    public PropertyControls PropertyControls { get; }

    public string Title => Current == null ? Localization.Resources.Properties : Localization.Resources.Placeholder0_Properties.FormatCurrentCulture(Current.DataType);

    public IPropertiesHost? Current
    {
        get => _current;
        set
        {
            // Returning early for the same host stops a re-published host from being saved and
            // broadcast again.
            if (_current == value)
            {
                return;
            }

            _current?.Save();
            SetProperty(ref _current, value);
            RaisePropertyChanged(nameof(Title));
            _setters.ForEach(s => s.OnPropertiesPublished(_current));
        }
    }

    public void AddPublisher(IPropertiesPublisher setter)
    {
        _setters.Add(setter);
        setter.PublishProperties += (_, e) => Current = e;
    }
}
