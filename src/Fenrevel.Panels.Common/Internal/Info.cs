/*
 * Maps an XML info element (message, panel name, serial) and derives a login outcome from it by
 * matching the message text.
 */
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common.Internal
{
    [XmlRoot(ElementName = "info")]
    public class Info
    {
        [XmlElement(ElementName = "msg")]
        public string Message { get; set; }

        [XmlElement(ElementName = "pname")]
        public string PanelName { get; set; }

        [XmlElement(ElementName = "pserial")]
        public string PanelSerial { get; set; }
    }

    public sealed class LoginResult : Info
    {
        private LoginResult(Info info, bool isSuccess)
        {
            PanelName = info.PanelName;
            PanelSerial = info.PanelSerial;
            Message = info.Message;
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }

        /// <summary>
        /// Only exact, case-sensitive messages are recognised: "Login Successful" gives success and
        /// three refusal texts give failure. Any other message yields null, so callers must check
        /// for null.
        /// </summary>
        public static LoginResult FromInfo(Info info) =>
            info.Message switch
            {
                "Login Successful" => new LoginResult(info, true),
                "Not Logged In" or "Login Failed" or "Duplicate Login Not Allowed" =>
                    new LoginResult(info, false),
                _ => null
            };
    }
}
