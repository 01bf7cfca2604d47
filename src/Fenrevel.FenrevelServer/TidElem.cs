/*
 * Pairs a protocol buffer with a stopwatch started at construction, so IsDone reports whether ten
 * seconds have passed since then.
 */
using System.Diagnostics;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.FenrevelServer
{
	internal sealed class TidElem
	{
        private const int Period = 10;
        public TidElem(ProtocolBuffer msg)
        {
            Message = msg;
            _inList.Start();
        }

        private readonly Stopwatch _inList = new Stopwatch();

        public bool IsDone => _inList.ElapsedMilliseconds >= 1000 * Period;

        public ProtocolBuffer Message { get; set; }
    }
}
