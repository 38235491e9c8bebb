using System;

namespace VelvoVex.Foundation.BaseException
{
    /// <summary>
    /// The name the data-access and drivers' hours code give VeldeLio.
    /// </summary>
    public class RTException : VeldeLio
    {
        public RTException(string message) : base(message) { }

        public RTException(Exception ex) : base(ex) { }
    }
}
