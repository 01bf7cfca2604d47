/*
 * Holds a slash-separated object path as one normalized string, such as /a/b/c, built from any mix
 * of single addresses and partial paths. The address list and the list of prefix paths are
 * computed on first use and cached. Equality, hashing and the string conversions all use the
 * normalized string, so paths built from differently slashed parts compare equal when they
 * normalize alike.
 */
using Fenrevel.Core.App;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Fenrevel.RennoVex.ClientProtocol;

public sealed class ObjectUri : IEquatable<ObjectUri>
{
    private readonly string _uri;
    private string[] _addresses;
    private ICollection<string> _uris;

    public static char Separator => '/';
    public static string ExtraInformationRoute => "ExtraInformation";

    /// <summary>
    /// Empty and null parts are skipped, and each remaining part is trimmed of outer slashes before
    /// a leading slash is added. Example: ("a/", null, "/b") gives "/a/b", and no usable parts give
    /// an empty string.
    /// </summary>
    private ObjectUri(params string[] addressesOrUris)
    {
        var sb = new StringBuilder();

        if (addressesOrUris != null && addressesOrUris.Any(r => !string.IsNullOrEmpty(r)))
        {
            foreach (string addressOrUri in addressesOrUris.Where(r => !string.IsNullOrEmpty(r)))
            {
                sb.Append(Separator).Append(addressOrUri.Trim(Separator));
            }
        }

        _uri = sb.ToString();
    }

    /// <summary>
    /// The second-to-last prefix: /a/b for /a/b/c, and null for a single-segment path.
    /// </summary>
    public string Parent => Uris.Reverse().Skip(1).FirstOrDefault();

    /// <summary>
    /// Example: /a/b/c yields [a, b, c]. An empty path yields no addresses, so Address is then
    /// null.
    /// </summary>
    public IReadOnlyCollection<string> Addresses => _addresses ?? (_addresses = _uri.Split(Separator.SingleToArray(), StringSplitOptions.RemoveEmptyEntries));

    public string Address => Addresses.LastOrDefault();

    public IEnumerable<string> Uris
    {
        get
        {
            if (_uris == null)
            {
                _uris = new List<string>();
                // Searching from index 1 skips the leading slash, so each later slash ends one
                // prefix: /a/b/c gives /a, then /a/b, then the full path. An empty path gives a
                // list holding only the empty string.
                int indexOf = _uri.IndexOf(Separator, Math.Min(1, _uri.Length));

                while (indexOf > 0)
                {
                    _uris.Add(_uri.Substring(0, indexOf));
                    indexOf = _uri.IndexOf(Separator, indexOf + 1);
                }

                _uris.Add(_uri);
            }

            return _uris;
        }
    }

    /// <summary>
    /// Adding the separator keeps /a from counting as an ancestor of /ab. An empty path is never an
    /// ancestor.
    /// </summary>
    public bool IsAncestorOf(string uri)
    {
        return  !_uri.IsNullOrEmpty() && uri.StartsWith(_uri + Separator, StringComparison.Ordinal);
    }

    /// <summary>
    /// The current path goes back through the constructor as the first part, so appending "b" and
    /// "c/" to /a gives /a/b/c.
    /// </summary>
    public ObjectUri Append(params string[] addressesOrUris)
    {
        return new ObjectUri(_uri?.ToEnumerableOrEmpty().Concat(addressesOrUris).ToArray());
    }

    /// <summary>
    /// Example: /a with x\y.txt gives /a/filesystem/x/y.txt.
    /// </summary>
    public ObjectUri AppendFilePath(string filePath)
    {
        return Append("filesystem",  filePath.Replace('\\','/'));
    }

    public static ObjectUri Create(params string[] addressesOrUris)
    {
        return new ObjectUri(addressesOrUris);
    }

    public static ObjectUri FromDisplayName(string displayName)
    {
        return Create(ObjectAddress.FromDisplayName(displayName));
    }

    public static ObjectUri FromServerNumber(int number)
    {
        return Create(ObjectAddress.FromServerNumber(number));
    }

    public static ObjectUri FromBacnetServerNumber(int number)
    {
        return Create(ObjectAddress.FromBacnetServerNumber(number));
    }

    public static ObjectUri FromAudioServerNumber(int number)
    {
        return Create(ObjectAddress.FromAudioServerNumber(number));
    }

    public static ObjectUri FromIntelliViewPanelsNumber(int number)
    {
        return Create(ObjectAddress.FromIntelliViewPanelsNumber(number));
    }

    /// <summary>
    /// Strips every forward slash and backslash, so the result can be used as one path segment.
    /// </summary>
    public static string SanitizeAddress(string address)
    {
        return address.Replace(Separator.ToString(CultureInfo.InvariantCulture), string.Empty).Replace("\\", string.Empty);
    }

    public static implicit operator string(ObjectUri objectUri)
    {
        if (objectUri == null)
        {
            return null;
        }

        return objectUri.ToString();
    }

    /// <summary>
    /// A null string becomes an empty path, because the constructor skips null parts.
    /// </summary>
    public static implicit operator ObjectUri(string objectUri)
    {
        return Create(objectUri);
    }

    public override string ToString()
    {
        return _uri;
    }

    /// <summary>
    /// Ordinal comparison of the normalized strings.
    /// </summary>
    public bool Equals(ObjectUri other)
    {
        return other != null && _uri == other._uri;
    }

    public override bool Equals(object obj)
    {
        var objectUri = obj as ObjectUri;

        return objectUri != null && Equals(objectUri);
    }

    public override int GetHashCode() => _uri.GetDeterministicHashCode();
}
