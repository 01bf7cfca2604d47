/*
 * Stores free-text site details in flash: a flash header followed by a name, four address lines,
 * two phone numbers and two email addresses. Every string is written and read with the same fixed
 * length, in the order the fields are declared. Deserialize makes a new header and then reads the
 * nine strings in the order Serialize writes them. Adding or moving a field therefore means
 * changing both methods at the same spot.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class JobDetails : IFlashRecord
    {
        #region Constant Variables
        /// <summary>
        /// Shared fixed length for all nine strings, so changing it changes the width of every text
        /// field at once.
        /// </summary>
        public static readonly int MiscInfoStringLength = 41;
        #endregion

        #region Private Instance Variables
        /// <summary>
        /// This record keeps a plain FlashHeader, not the device header used by the device records.
        /// </summary>
        private FlashHeader _header;
        private string _name;
        private string _addressLineOne;
        private string _addressLineTwo;
        private string _addressLineThree;
        private string _addressLineFour;
        private string _phoneNumberOne;
        private string _phoneNumberTwo;
        private string _emailOne;
        private string _emailTwo;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }
        public string Name
        {
            get => _name;
            set => _name = value;
        }
        public string AddressLineOne
        {
            get => _addressLineOne;
            set => _addressLineOne = value;
        }
        public string AddressLineTwo
        {
            get => _addressLineTwo;
            set => _addressLineTwo = value;
        }
        public string AddressLineThree
        {
            get => _addressLineThree;
            set => _addressLineThree = value;
        }
        public string AddressLineFour
        {
            get => _addressLineFour;
            set => _addressLineFour = value;
        }
        public string PhoneNumberOne
        {
            get => _phoneNumberOne;
            set => _phoneNumberOne = value;
        }
        public string PhoneNumberTwo
        {
            get => _phoneNumberTwo;
            set => _phoneNumberTwo = value;
        }
        public string EmailOne
        {
            get => _emailOne;
            set => _emailOne = value;
        }
        public string EmailTwo
        {
            get => _emailTwo;
            set => _emailTwo = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            // The header goes first, and everything after it is text in declaration order.
            _header.Serialize(stream);
            Structure.SerializeString(stream, _name, MiscInfoStringLength);
            Structure.SerializeString(stream, _addressLineOne, MiscInfoStringLength);
            Structure.SerializeString(stream, _addressLineTwo, MiscInfoStringLength);
            Structure.SerializeString(stream, _addressLineThree, MiscInfoStringLength);
            Structure.SerializeString(stream, _addressLineFour, MiscInfoStringLength);
            Structure.SerializeString(stream, _phoneNumberOne, MiscInfoStringLength);
            Structure.SerializeString(stream, _phoneNumberTwo, MiscInfoStringLength);
            Structure.SerializeString(stream, _emailOne, MiscInfoStringLength);
            Structure.SerializeString(stream, _emailTwo, MiscInfoStringLength);
        }

        public void Deserialize(Stream stream)
        {
            // A new header is made for each read, so a reused object does not keep an earlier
            // header.
            _header = new FlashHeader();
            _header.Deserialize(stream);
            // This read order must match the write order field for field; a swap would put, for
            // example, a phone number into an address line.
            _name = Structure.DeserializeString(stream, MiscInfoStringLength);
            _addressLineOne = Structure.DeserializeString(stream, MiscInfoStringLength);
            _addressLineTwo = Structure.DeserializeString(stream, MiscInfoStringLength);
            _addressLineThree = Structure.DeserializeString(stream, MiscInfoStringLength);
            _addressLineFour = Structure.DeserializeString(stream, MiscInfoStringLength);
            _phoneNumberOne = Structure.DeserializeString(stream, MiscInfoStringLength);
            _phoneNumberTwo = Structure.DeserializeString(stream, MiscInfoStringLength);
            _emailOne = Structure.DeserializeString(stream, MiscInfoStringLength);
            _emailTwo = Structure.DeserializeString(stream, MiscInfoStringLength);
        }

        public void Init()
        {
            // The record holds only a header and strings, so InitFields is the whole setup.
            Structure.InitFields(this);
        }
        #endregion
    }
}
