/*
 * Holds validation error messages for display, keeping the given sequence as it is.
 */
using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
	public sealed class ValidationErrorsViewModel
	{
		public ValidationErrorsViewModel(IEnumerable<string> validationErrors)
		{
			ValidationErrors = validationErrors;
		}

		public IEnumerable<string> ValidationErrors { get; }
	}
}
