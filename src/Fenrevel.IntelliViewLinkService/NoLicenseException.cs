/*
 * Marks a missing product license; IntelliViewLink's constructor throws it, and both the debug
 * path and the worker catch it.
 */
using System;
using System.Runtime.Serialization;

namespace Fenrevel.IntelliViewLinkService
{
    [Serializable]
    public class NoLicenseException : Exception
    {
        public NoLicenseException()
        {
        }

        protected NoLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
