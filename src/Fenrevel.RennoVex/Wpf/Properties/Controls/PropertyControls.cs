/*
 * Picks a WPF template for a properties item by mapping the item's exact runtime type to a control
 * type registered through Add.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fenrevel.Core.Extensions;

namespace Fenrevel.RennoVex.Wpf.Properties.Controls;

public sealed class PropertyControls : DataTemplateSelector
{
    private readonly Dictionary<Type, Type> _controlTypes = new();

    public void Add<TViewModel, TControl>()
    {
        Add(typeof(TViewModel), typeof(TControl));
    }

    public void Add(Type viewModel, Type control)
    {
        // Dictionary.Add throws if the view model type is already registered.
        _controlTypes.Add(viewModel, control);
    }

    public override DataTemplate? SelectTemplate(object item, DependencyObject? container)
    {
        // Only exact types match, not base types; a null or unmapped item falls back to the entry
        // registered for Type.Missing's type, if there is one.
        var controlType = _controlTypes.GetValueOrDefault(item?.GetType() ?? Type.Missing.GetType()) ?? _controlTypes.GetValueOrDefault(Type.Missing.GetType());

        if (controlType is null)
        {
            return base.SelectTemplate(item, container);
        }

        var template = new DataTemplate();
        template.VisualTree = new FrameworkElementFactory(controlType);
        return template;
    }
}
