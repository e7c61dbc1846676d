/*
 * Support types for device I/O: plain field holders for socket receives, firmware updates and file
 * sends, and a SerialPort subclass whose Open, Close and Dispose tolerate repeated calls and
 * exceptions.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Threading;


namespace IxmeRio
{
    #region StateObject
    
    /// <summary>
    /// StateObject holds the socket and receive buffer used for TCP/IP communications.
    /// </summary>
    public class StateObject
    {
        public Socket workSocket = null;
        /// <summary>
        /// Size in bytes of buffer, the receive area for one read on workSocket.
        /// </summary>
        public const int BufferSize = 1024;
        public byte[] buffer = new byte[BufferSize];
    }

    #endregion

    #region FirmwareUpdateInfoObject

    public class FirmwareUpdateInfoObject
    {
        public string theFileName;
        public string theUpdateStatus;
        public int fileLineCount;
        public Socket theFWUpdateSocket;
        public TcpClient theFWTCPClient;
        public NetworkStream theFWNetworkStream;
        public bool isTCPconnected;


    }
    #endregion

    #region RemoteSendFileInfoObject

    public class RemoteSendFileInfoObject
    {
        public string theFileName;
        public string theSendFileStatus;
        public int fileLineCount;
        public Socket theSendFileSocket;
    }

    #endregion

    #region SafeSerialPort
    
    
    public class SafeSerialPort : SerialPort
    {

        public SafeSerialPort(string aPort)
            : base(aPort)
        {

        }
        
        /// <summary>
        /// Opening a port that is already open does nothing; after opening, the base stream's
        /// finalizer is suppressed, and Close registers it again, so the two must stay paired.
        /// These hide SerialPort's methods rather than override them, so calls through a
        /// SerialPort-typed reference skip them.
        /// </summary>
        public new void Open()
        {
            if (!IsOpen)
            {
                base.Open();
                System.GC.SuppressFinalize(this.BaseStream);
            }
        }

        public new void Close()
        {
            if (IsOpen)
            {
                System.GC.ReRegisterForFinalize(this.BaseStream); 
                base.Close();
            }
        }

        /// <summary>
        /// Any exception from base disposal is swallowed, so Dispose does not throw from here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose seems to cause errors in our chosen threading context...
            try 
            { 
                base.Dispose(disposing); 
            }
            catch(Exception) 
            {
            }
        }


    }
    

    #endregion


}
