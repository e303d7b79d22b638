// Stand-in for FTDI's USB driver (FTD2XX_NET) and the GPS logger behind it, which no registry
// serves. The logger's flash (32 blocks of 0x10000 bytes) is the file that the environment
// variable FTDI_LOGGER_IMAGE names; unset or missing means no device is attached. Each frame
// written (F0, length, payload, checksum, F2) is answered as the logger answers it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED }

        private const string DeviceDescription = "uLoggerUSB";
        private const string FirmwareVersion = "VER 1.2a";
        private const int BlockSize = 0x10000;
        private const int BlockCount = 32;

        // What the logger keeps between connections: its ID, log interval and GMT offset (in 30-minute units).
        private static byte[] loggerId = Encoding.ASCII.GetBytes("ULOGGER0001");
        private static int logInterval = 1;
        private static byte gmtOffsetUnits = 0;
        private static byte[] flash;
        private static string flashPath;
        private static DateTime flashTime;

        private readonly Queue<byte> rx = new Queue<byte>();

        public bool IsOpen { get; private set; }

        private static string ImagePath
        {
            get { return Environment.GetEnvironmentVariable("FTDI_LOGGER_IMAGE"); }
        }

        public FT_STATUS OpenByDescription(string description)
        {
            string path = ImagePath;
            if (description != DeviceDescription || string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            if (flash == null || flashPath != path || flashTime != File.GetLastWriteTimeUtc(path))
            {
                byte[] image = File.ReadAllBytes(path);
                flash = new byte[BlockSize * BlockCount];
                for (int i = 0; i < flash.Length; i++) flash[i] = 0xFF;
                Array.Copy(image, flash, Math.Min(image.Length, flash.Length));
                flashPath = path;
                flashTime = File.GetLastWriteTimeUtc(path);
            }
            IsOpen = true;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            IsOpen = false;
            rx.Clear();
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The baud rate is ignored here; the FTDI driver would set it on the device.
        /// </summary>
        public FT_STATUS SetBaudRate(uint baudRate)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue)
        {
            rxQueue = (uint)rx.Count;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        /// <summary>
        /// Returns at once with only the bytes already queued, whereas the FTDI driver waits up to
        /// its read timeout for the requested count.
        /// </summary>
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            numBytesRead = 0;
            while (numBytesRead < numBytesToRead && rx.Count > 0)
            {
                dataBuffer[numBytesRead++] = rx.Dequeue();
            }
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        /// <summary>
        /// The driver only sends bytes, but this stub parses one frame and queues the simulated
        /// logger's reply in rx at once. A frame that fails the length, marker or XOR check is
        /// still reported as fully written but gets no reply.
        /// </summary>
        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (!IsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            numBytesWritten = (uint)numBytesToWrite;
            int len = dataBuffer[1];
            if (numBytesToWrite < len + 4 || dataBuffer[0] != 0xF0 || dataBuffer[len + 3] != 0xF2) return FT_STATUS.FT_OK;
            byte check = (byte)len;
            for (int i = 2; i < len + 3; i++) check ^= dataBuffer[i];
            if (check != 0) return FT_STATUS.FT_OK;
            byte[] payload = new byte[len];
            Array.Copy(dataBuffer, 2, payload, 0, len);
            byte[] answer = Answer(payload);
            if (answer != null) Reply(answer);
            return FT_STATUS.FT_OK;
        }

        /// <summary>The logger's answer to one command, or null when it sends none.</summary>
        private static byte[] Answer(byte[] p)
        {
            if (p.Length == 1 && p[0] == 'x') return Concat(p, Encoding.ASCII.GetBytes(FirmwareVersion));
            if (p.Length == 1 && p[0] == 'I') return Concat(p, loggerId);
            if (p[0] == 'H')
            {
                for (int i = 0; i < loggerId.Length; i++) loggerId[i] = i + 1 < p.Length && p[i + 1] != 0 ? p[i + 1] : (byte)' ';
                return null;
            }
            if (p.Length == 6 && p[0] == 0xD1 && p[1] == 'W')
            {
                logInterval = p[2] * 256 + p[3];
                gmtOffsetUnits = p[4];
                return new byte[] { 0xD1, (byte)'W' };
            }
            if (p.Length == 2 && p[0] == 0xD1 && p[1] == 'R')
            {
                return new byte[] { 0xD1, (byte)'R', (byte)(logInterval / 256), (byte)(logInterval % 256), gmtOffsetUnits };
            }
            if (p.Length == 6 && p[0] == 0xB1 && p[1] == 'R')
            {
                int start = (p[2] % BlockCount) * BlockSize + p[3] + p[4] * 256;
                byte[] data = new byte[p[5]];
                Array.Copy(flash, start, data, 0, Math.Min(data.Length, flash.Length - start));
                return Concat(new byte[] { 0xB1, (byte)'R' }, data);
            }
            if (p[0] == 0xB1 && p[1] == 'F')
            {
                for (int i = 0; i < flash.Length; i++) flash[i] = 0xFF;
                File.WriteAllBytes(flashPath, flash);
                flashTime = File.GetLastWriteTimeUtc(flashPath);
                return new byte[] { 0xB1, (byte)'F' };
            }
            if (p.Length == 3 && p[0] == 0xC1 && p[1] == 'A') return p;
            return null;
        }

        private void Reply(byte[] payload)
        {
            rx.Clear();
            rx.Enqueue(0xF0);
            rx.Enqueue((byte)payload.Length);
            byte check = (byte)payload.Length;
            foreach (byte b in payload)
            {
                rx.Enqueue(b);
                check ^= b;
            }
            rx.Enqueue(check);
            rx.Enqueue(0xF2);
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }
    }
}
