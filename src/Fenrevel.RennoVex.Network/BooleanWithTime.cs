/*
 * Holds a boolean together with the local time of its last real change. Assigning the current
 * value leaves Time alone, and both constructors leave Time at its default.
 */
using System;

namespace Fenrevel.RennoVex.Network
{
    public sealed class BooleanWithTime
    {
        private bool _state;

        public BooleanWithTime()
        {            
        }

        public BooleanWithTime(bool state)
        {
            _state = state;
        }

        public DateTime Time { get; set; }
        public bool State
        {
            get => _state;
            set
            {
                if (_state != value)
                {
                    _state = value;
                    Time = DateTime.Now;
                }
            }
        }
    }
}
