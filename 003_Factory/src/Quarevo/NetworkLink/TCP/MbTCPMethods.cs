/*
 * Encodes and decodes the frames used by the TCP link. A frame is an 8-byte method id and an
 * 8-byte payload length, both from BitConverter in the machine's byte order, followed by the
 * payload bytes from MbUtilities.GetBytes. A 3-byte payload therefore takes 19 bytes on the wire.
 * Receiving reads the two headers and then the payload through ReadFullBytes, which gives up after
 * a second without data. Both entry points log failures and return false instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using Quarevo.Logger;

namespace Quarevo.NetworkLink.TCP
{
    public class MbTCPMethods
    {
        // Wait 1 second for the socket to be quiet before returning false
        protected static readonly long C_READ_TIMEOUT_TIME_MS = 1000;
        // .NET uses ticks (100 nanoseconse units) for DateTime
        protected static readonly long C_READ_TIMEOUT_TIME_TICKS = C_READ_TIMEOUT_TIME_MS * System.TimeSpan.TicksPerMillisecond;


        /// <summary>
        /// The length field holds the byte count of the encoded payload, not the character count of
        /// pData.
        /// </summary>
        public static bool SendMethod(NetworkStream pStream, long pId, string pData)
        {
            bool lWriteOk = true;

            try
            {
                // Convert data to send
                byte[] lBuffer;
                byte[] lMethodBytes;
                byte[] lLengthBytes;

                lBuffer = MbUtilities.GetBytes( pData );
                lMethodBytes = System.BitConverter.GetBytes(pId);
                lLengthBytes = System.BitConverter.GetBytes((long)lBuffer.Length);

                // Send the 3 use cases which has payload through the network stream/socket
                pStream.Write(lMethodBytes, 0, lMethodBytes.Length);
                pStream.Write(lLengthBytes, 0, lLengthBytes.Length);
                pStream.Write(lBuffer, 0, lBuffer.Length );
                     
                // Flush once the entire datagram is written out on the socket
                pStream.Flush();

            }
            catch (System.Exception e)
            {
                MbLogger.LogError("An error occured during send method " + e);

                lWriteOk = false;
            }
            return lWriteOk;
        }

        public static bool ReceiveMethod(NetworkStream pStream, ref long pId, ref string pData)
        {
            bool lReadOk = true;
            try
            {
                byte[] lMethodBytes = new byte[sizeof(long)];
                byte[] lLengthBytes = new byte[sizeof(long)];
                               
                // Read first 8 bytes : the context method
                if( !ReadFullBytes(pStream, ref lMethodBytes) )
                {
                    MbLogger.LogError("An error occured during receive method : can't read full header");
                    lReadOk = false;
                }
                // The length is read even when the id read failed, so both headers are consumed
                // before the frame is rejected.
                if( !ReadFullBytes(pStream, ref lLengthBytes) )
                {
                    MbLogger.LogError("An error occured during receive method : can't read full datalength");
                    lReadOk = false;
                }

                if(lReadOk)
                {
                    // pId is set only when both headers were read.
                    pId      = System.BitConverter.ToInt64(lMethodBytes,0);

                    long lMessageLength = System.BitConverter.ToInt64(lLengthBytes,0);

                    // Receive payload if any and if the 2 message types need one
                    if( lMessageLength > 0 )
                    {
                        // A zero or negative length skips the payload and leaves pData at the
                        // caller's value, which is why the server starts it at string.Empty.
                        byte[] lMesssageBytes;
                        if( !ReadPayloadBytes(pStream, lMessageLength, out lMesssageBytes) )
                        {
                            lReadOk = false;
                            MbLogger.LogError("An error occured during receive method : can't read full message (" +  pId + ")");
                        }
                        // Even when the payload read fails, pData gets the gathered bytes, with
                        // unread positions left as zeros, while the method returns false.
                        if (lMessageLength != 0)
                        {
                            pData = MbUtilities.GetString(lMesssageBytes);
                        }
                    }
                }
            }
            catch( System.Exception e )
            {
                MbLogger.LogError("An error occured during receive method " + e );

                lReadOk = false;
            }
            return lReadOk;
        }


        // Read the payload in chunks so that memory grows only with the data actually received
        private static bool ReadPayloadBytes(NetworkStream pStream, long pLength, out byte[] pBytes)
        {
            // Example: a length of 150000 is read as 65536, 65536 and 18928 bytes. Each chunk is
            // appended whole even if only partly filled, and the loop stops after the first
            // incomplete chunk.
            const int lChunkSize = 65536;
            using (MemoryStream lPayload = new MemoryStream())
            {
                bool lOk = true;
                long lRemaining = pLength;
                while (lRemaining > 0 && lOk)
                {
                    // The minimum keeps each chunk at or below 65536, so the int cast cannot
                    // overflow.
                    byte[] lChunk = new byte[(int)Math.Min(lRemaining, (long)lChunkSize)];
                    lOk = ReadFullBytes(pStream, ref lChunk);
                    lPayload.Write(lChunk, 0, lChunk.Length);
                    lRemaining -= lChunk.Length;
                }
                pBytes = lPayload.ToArray();
                return lOk;
            }
        }

        /// <summary>
        /// Polls DataAvailable until the buffer is full. The timeout clock starts at the first poll
        /// that finds no data and resets whenever bytes arrive. So a slow but steady sender is
        /// never cut off, and only 1000 ms (10,000,000 ticks) of continuous silence ends the read.
        /// </summary>
        protected static bool ReadFullBytes(NetworkStream pStream, ref byte[] pBytes)
        {
            int lTotalRead = 0;
            int lBytesToRead = pBytes.Length;
            long lTimeout = 0;
            bool lTimedout = false;

            while ( lTotalRead != lBytesToRead && !lTimedout )
            {
                if( pStream.DataAvailable )
                {
                    // Read may return fewer bytes than requested, so the offset advances only by
                    // what actually arrived.
                    lTotalRead += pStream.Read(pBytes, lTotalRead, lBytesToRead - lTotalRead);
                    lTimeout = 0;
                }
                else
                {
                    if( lTimeout == 0 )
                        lTimeout = System.DateTime.Now.Ticks;                    
                    else if( (System.DateTime.Now.Ticks - lTimeout) >  C_READ_TIMEOUT_TIME_TICKS)
                        lTimedout = true;
                }
            }
            if(lTotalRead != lBytesToRead)
            {
                MbLogger.LogError("ReadFullBytes: read " + lTotalRead + " bytes / expected " + lBytesToRead + " bytes");
                return false;
            }
            return true;
        }
    }
}
