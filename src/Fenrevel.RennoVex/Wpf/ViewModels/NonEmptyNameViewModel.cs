/*
 * Passes both constructors straight through to NameViewModel, inheriting its trimming and
 * comparison helper without adding members of its own.
 */
using System;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

/// <summary>
/// Provides view-model for a non-empty name.
/// </summary>
public class NonEmptyNameViewModel : NameViewModel
{
   #region -- Lifecycle --------------------------------------------

   public NonEmptyNameViewModel(string value)
      : base(value)
   {
   }

   public NonEmptyNameViewModel(string value, Action valueChanged)
      : base(value, valueChanged)
   {
   }
   #endregion
}
