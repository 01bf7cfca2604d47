namespace Fenrevel.Panels.Common
{
    public enum LoginType
    {
        /// <summary>
        /// None is zero and is neither supervised nor unsupervised.
        /// </summary>
        None,

        /// <summary>
        /// Supervised login type
        /// </summary>
        Supervised,

        /// <summary>
        /// Unsupervised login type
        /// </summary>
        Unsupervised,

        NotSupported
    }
}
