using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// Several strings held as one: values are joined by '|', with '|' and '\' in a value escaped by '\'.
    /// </summary>
    public sealed class MultiValueString
    {
        private const char Separator = '|';
        private const char Escape = '\\';
        private readonly string _text;

        private MultiValueString(string text)
        {
            _text = text ?? string.Empty;
        }

        public static MultiValueString Create(params string[] values) =>
            new MultiValueString(string.Join(Separator, values.Select(v => (v ?? string.Empty).Replace(Escape.ToString(), "\\\\").Replace(Separator.ToString(), "\\|"))));

        public static MultiValueString FromString(string text) => new MultiValueString(text);

        public static explicit operator string(MultiValueString source) => source._text;

        public IEnumerable<string> GetValues()
        {
            var value = new StringBuilder();
            for (var i = 0; i < _text.Length; i++)
            {
                if (_text[i] == Escape && i + 1 < _text.Length)
                {
                    value.Append(_text[++i]);
                }
                else if (_text[i] == Separator)
                {
                    yield return value.ToString();
                    value.Clear();
                }
                else
                {
                    value.Append(_text[i]);
                }
            }

            yield return value.ToString();
        }

        public override string ToString() => _text;
    }
}
