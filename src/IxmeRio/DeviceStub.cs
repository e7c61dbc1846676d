/*
 * Bare GalnolorDevice subclass; its parameterless constructor adds no state or behaviour.
 */
using System.Net.Sockets;

namespace IxmeRio
{
    public class DeviceStub : GalnolorDevice
    {        
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceStub()
        {

        }
        
        #endregion
    }
}
