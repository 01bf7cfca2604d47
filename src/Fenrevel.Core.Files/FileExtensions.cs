using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A described set of file extensions (".fpcf"), with the filter text of a file dialog.
    /// </summary>
    public class FileExtensions
    {
        private readonly IReadOnlyCollection<string> _extensions;

        public FileExtensions(string description, IEnumerable<string> extensions)
        {
            Description = description;
            _extensions = extensions.ToList();
        }

        public string Description { get; }

        /// <summary>
        /// "Description (*.a;*.b)|*.a;*.b".
        /// </summary>
        public string Filter
        {
            get
            {
                var patterns = string.Join(";", _extensions.Select(e => "*" + e));
                return $"{Description} ({patterns})|{patterns}";
            }
        }

        /// <summary>
        /// Extensions match without regard to case.
        /// </summary>
        public bool Contains(string extension) => _extensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
    }
}
