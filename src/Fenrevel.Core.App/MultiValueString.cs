using System.Text;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// Several strings kept in one: the values joined by '|', with '|' and '\' in a value escaped by '\'.
    /// </summary>
    public sealed class MultiValueString
    {
        private const char Separator = '|';
        private const char Escape = '\\';

        private readonly string[] _values;

        private MultiValueString(string[] values)
        {
            _values = values;
        }

        public static MultiValueString Create(params string[] values) => new MultiValueString(values);

        public static MultiValueString FromString(string text)
        {
            var values = new List<string>();
            if (string.IsNullOrEmpty(text))
                return new MultiValueString(values.ToArray());

            var value = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == Escape && i + 1 < text.Length)
                    value.Append(text[++i]);
                else if (text[i] == Separator)
                {
                    values.Add(value.ToString());
                    value.Clear();
                }
                else
                    value.Append(text[i]);
            }

            values.Add(value.ToString());
            return new MultiValueString(values.ToArray());
        }

        public IEnumerable<string> GetValues() => _values;

        public override string ToString() =>
            string.Join(Separator, _values.Select(v => (v ?? string.Empty).Replace(Escape.ToString(), $"{Escape}{Escape}").Replace(Separator.ToString(), $"{Escape}{Separator}")));

        public static explicit operator string(MultiValueString value) => value.ToString();
    }
}
