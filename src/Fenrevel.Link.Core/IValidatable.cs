using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Validatable object
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        bool IsValid { get; }
        /// <summary>
        /// Gets the validation errors.
        /// </summary>
        ICollection<string> ValidationErrors { get; }
        /// <summary>
        /// Validates this instance.
        /// </summary>
        void Validate();
    }
}
