using System;
using System.Text;
using System.Xml;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Collects ASCII text and cuts out one complete XML element at a time. It does not handle elements
/// that nest a child with the same name.
/// </summary>
internal class XmlParser
{
    private StringBuilder _inputBuffer = new();
    private readonly object _bufferLock = new();
    public ILogging Logging { get; set; } = new NoLogging();

    public void Add(byte[] data)
    {

        lock (_bufferLock)
        {
            _inputBuffer.Append(Encoding.ASCII.GetString(data));
            // Anything that grows past 10000 characters without a complete element is thrown away,
            // so one bad message cannot make the buffer grow without bound.
            if (_inputBuffer.Length >= 10000)//it should be impossible to have a legit message of this size (10kb).
            {
                Logging.Error($"Likely invalid message received input buffer:{_inputBuffer}");
                _inputBuffer.Clear();
            }
        }
    }


    public XmlDocument? DocumentFromBuffer()
    {
        lock (_bufferLock)
        {
            try
            {
                var firstOpenIdx = _inputBuffer.ToString().IndexOf("<?xml", StringComparison.InvariantCulture);
                // An XML declaration is removed only when it is the first tag in the buffer. If
                // its closing '>' has not arrived yet, nothing is consumed.
                if (firstOpenIdx >= 0 && _inputBuffer.ToString().IndexOf("<", StringComparison.InvariantCulture) == firstOpenIdx)
                {
                    firstOpenIdx = _inputBuffer.ToString().IndexOf('>', firstOpenIdx);
                    if (firstOpenIdx < 0)
                    {
                        return null;
                    }

                    _inputBuffer.Remove(0, firstOpenIdx + 1);

                    // If the buffer was only the declaration, nothing is left to parse until more
                    // data comes.
                    if (_inputBuffer.Length == 0)
                    {
                        return null;
                    }
                }

                return DocumentFromBufferInternal(0);
            }
            catch (Exception)
            {
                Logging.Error("Corrupt xml 2, discarding buffer:" + _inputBuffer?.ToString());
                _inputBuffer = new StringBuilder();
                // erase our cache, we've got a problem and we'll never get synced back up.
                return null;
            }
        }
    }
    /// <summary>
    /// Replaces the spaces in "debug data", "remote start" and "remote end" with underscores. This
    /// makes them valid element names, such as "debug_data", which the dispatcher can match.
    /// </summary>
    private static string ReplaceSpaces(string input)
    {
        var buffer = new StringBuilder();
        const string phrase = "debug data";
        var startIndex = 0;
        int index;
        while ((index = input.IndexOf(phrase, startIndex, StringComparison.InvariantCulture)) >= 0)
        {
            buffer.Append(input.AsSpan(startIndex, index - startIndex).ToString());
            buffer.Append(phrase.Replace(' ', '_'));
            startIndex = index + phrase.Length;
        }

        buffer.Append(input.AsSpan(startIndex, input.Length - startIndex).ToString());
        input = buffer.ToString();


        buffer = new StringBuilder();

        const string phrase2 = "remote start";
        startIndex = 0;

        while ((index = input.IndexOf(phrase2, startIndex, StringComparison.InvariantCulture)) >= 0)
        {
            buffer.Append(input.AsSpan(startIndex, index - startIndex).ToString());
            buffer.Append(phrase2.Replace(' ', '_'));
            startIndex = index + phrase2.Length;
        }

        buffer.Append(input.AsSpan(startIndex, input.Length - startIndex).ToString());
        input = buffer.ToString();

        buffer = new StringBuilder();

        const string phrase3 = "remote end";
        startIndex = 0;

        while ((index = input.IndexOf(phrase3, startIndex, StringComparison.InvariantCulture)) >= 0)
        {
            buffer.Append(input.AsSpan(startIndex, index - startIndex).ToString());
            buffer.Append(phrase3.Replace(' ', '_'));
            startIndex = index + phrase3.Length;
        }

        buffer.Append(input.AsSpan(startIndex, input.Length - startIndex).ToString());
        return buffer.ToString();
    }

    /// <summary>
    /// Returns null and leaves the buffer as it is when no complete element has arrived yet. Text
    /// before the first '&lt;' is dropped together with the element.
    /// </summary>
    private XmlDocument? DocumentFromBufferInternal(int n)
    {
        XmlDocument? doc = null;
        try
        {
            var sbs = _inputBuffer.ToString();
            var i = sbs.IndexOf('<', n);

            if (i >= 0)
            {
                var gt = sbs.IndexOf('>', i + 1);
                if (gt > 0)
                {
                    // A tag ending in "/>" is a whole element, so it is cut out and parsed at
                    // once.
                    if (_inputBuffer[gt - 1] == '/')
                    {
                        var snippet = ReplaceSpaces(sbs.Substring(i, gt + 1 - i));
                        _inputBuffer = new StringBuilder(sbs.Substring(gt + 1));
                        doc = new XmlDocument();
                        doc.LoadXml(snippet);
                    }
                    else
                    {
                        // The end tag is built from the full text inside the opening tag. An
                        // opening tag with attributes therefore never matches, and it waits until
                        // the size limit clears the buffer.
                        var endTag = "</" + sbs.Substring(i + 1, gt - i - 1) + ">";

                        gt = sbs.IndexOf(endTag, StringComparison.InvariantCulture);

                        if (gt > 0)
                        {
                            var snippet = ReplaceSpaces(sbs.Substring(i, gt + endTag.Length - i));
                            _inputBuffer = new StringBuilder(sbs.Substring(gt + endTag.Length));
                            doc = new XmlDocument();
                            doc.LoadXml(snippet);
                        }
                    }
                }
            }
        }
        catch
        {
            doc = null;
            Logging.Error("Corrupt xml, discarding buffer:" + _inputBuffer?.ToString());
            _inputBuffer = new StringBuilder();
            // erase our cache, we've got a problem and we'll never get synced back up.
        }

        return doc;
    }
}
