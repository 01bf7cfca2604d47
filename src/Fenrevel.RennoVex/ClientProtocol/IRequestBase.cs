namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Request container interface
    /// </summary>
    public interface IRequestBase
    {
        /// <summary>
        /// Uri the request is intended for
        /// </summary>
        ObjectUri Uri { get; }

        /// <summary>
        /// Transaction Id for the request
        /// </summary>
        uint TransactionId { get; }
    }
}
