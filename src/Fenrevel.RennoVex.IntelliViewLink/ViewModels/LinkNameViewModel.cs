/*
 * Link name view model using NonEmptyNameViewModel's rules, optionally passing a change callback
 * to that base.
 */
using System;
using Fenrevel.RennoVex.Wpf.ViewModels;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

public sealed class LinkNameViewModel : NonEmptyNameViewModel
{
    public LinkNameViewModel(string value) : base(value)
    {
    }

    public LinkNameViewModel(string value, Action valueChanged) : base(value, valueChanged) { }
}
