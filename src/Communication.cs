/*
 * Talks to data loggers over an FTDI USB device or a serial port, using two framings. The main
 * family wraps each command as 0xF0, length, payload, XOR checksum, 0xF2. sendMsg builds that
 * frame, sends it, waits up to one second for a reply and leaves the checked reply payload in the
 * public rxBuf, which the command helpers read straight after the call. The MiniAir methods use a
 * second framing (0xA0 0xA2 header, 16-bit length and sum, 0xB0 0xB3 trailer) and work over the
 * serial port only. Serial work shares one SerialPort field that getComPort or detect sets up,
 * while USB is opened and closed around each exchange. Callers run getConnectedLoggers or detect
 * first, then pass "USB" or "SERIAL" to each command.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using FTD2XX_NET;
using System.Windows.Forms;
using System.Threading;
using System.Text;

namespace MileNor
{
    /// <summary>
    /// Holds one FTDI handle and one SerialPort for the whole program. Every exchange writes the
    /// shared txbuf and rxBuf, so each reply must be read before the next exchange starts.
    /// </summary>
    public class Communication
    {
        /// <summary>
        /// Set by getConnectedLoggers. USB_PRESENT only records that the device could be opened,
        /// because it is closed again at once.
        /// </summary>
        public bool USB_PRESENT = false, SERIAL_PRESENT = false;
        /// <summary>
        /// USB handle. usbOpen and usbClose wrap every USB exchange in sendMsg, so it is normally
        /// closed between calls.
        /// </summary>
        FTDI myFtdiDevice = new FTDI();
        /// <summary>
        /// Serial port used by every "SERIAL" exchange and by all MiniAir methods. getComPort
        /// replaces this instance with the probe port that answered, and detect reconfigures it in
        /// place.
        /// </summary>
        SerialPort comport = new SerialPort();
        enum DeviceType {Normal, Mini, None};
        /// <summary>
        /// Rates that getComPort tries in order for each port; the first rate that draws a valid
        /// reply stays set on the chosen port.
        /// </summary>
        uint[] Bauds = new uint[] {9600, 19200, 38400, 56000};
        /// <summary>
        /// Payload of the last checked reply, with the echoed command byte(s) at index 0. It is
        /// cleared at the start of each sendMsg that waits for a reply.
        /// </summary>
        public byte[] rxBuf = new byte[256];
        /// <summary>
        /// Frame most recently built by sendMsg.
        /// </summary>
        public byte[] txbuf = new byte[256];
        /// <summary>
        /// Set to Normal only by getComPort, when a serial logger answers.
        /// </summary>
        DeviceType device = DeviceType.None;

        public Communication()
        {
        }

        /// <summary>
        /// Returns true only when the FTDI driver opens a device by its description string. The
        /// handle is left open for the caller to close.
        /// </summary>
        private bool usbOpen()
        {
            FTDI.FT_STATUS ftStatus = myFtdiDevice.OpenByDescription("uLoggerUSB");
            if (ftStatus == FTDI.FT_STATUS.FT_OK)
            {
                    return true;
            }
            return false;
        }

         /// <summary>
         /// Closes the handle if it is open and always returns true, so callers can call it whether
         /// or not the open succeeded.
         /// </summary>
         private bool usbClose()
        {
            if(myFtdiDevice.IsOpen)
                    myFtdiDevice.Close();
            return true;
        }

        /// <summary>
        /// Scans every serial port at each rate in Bauds, sending the version command 'x'. It
        /// accepts the first port whose reply starts with 0xF0, has 'x' as its first payload byte
        /// and is longer than 6 bytes. On success comport refers to that port, closed but left at
        /// the working rate. Any exception ends the whole scan and returns false.
        /// </summary>
        public bool getComPort()
        {
            bool comFound = false;
            string[] Portnames = SerialPort.GetPortNames();
            int chk, i, j;
            int bChk = 1;
            byte[] cmdline = new byte[1];
            byte[] txstr = new byte[5+cmdline.Length];
            byte[] rString = new byte[1024];
            int rlen = 0;

            // The frame is built by hand in the same way as sendMsg. The checksum is seeded with
            // the payload length 1, so 'x' (0x78) gives 1 ^ 0x78 = 0x79. The frame is F0 01 78 79
            // F2, with j ending at 5.
            cmdline[0] = Convert.ToByte('x');
            txstr[0] = 240;
            txstr[1] = 1;
            for (i = 0, j = 2; i < cmdline.Length; i++) 
            {
                txstr[j] = cmdline[i];
                bChk ^= cmdline[i];
                j++;
            }
            txstr[j++] = Convert.ToByte(bChk);
            txstr[j++] = 242;

 
            try
            {
                foreach (string name in Portnames)
                {
                    // A new SerialPort is created for each name; ports that do not answer are
                    // closed and left behind.
                    SerialPort port = new SerialPort(name);
                    
                         port.DataBits = 8;
                         port.Parity = Parity.None;
                         port.StopBits = StopBits.One;
                    
                     foreach(uint baud in Bauds)
                    {
                        port.BaudRate = (int)baud;
                        // Opened only if needed, since the port was closed after the previous
                        // rate.
                        if (!port.IsOpen)
                            port.Open();
                        port.Write(txstr, 0, j);
                        // Fixed 25 ms wait; a reply that arrives later counts as no reply for this
                        // rate.
                        System.Threading.Thread.Sleep(25);
                        rlen = port.BytesToRead;
                        if (rlen > 0)
                        {
                            port.Read(rString, 0, rlen);
                            // Closed before the check, so even a matching port reaches the caller
                            // closed.
                            port.Close();
                            // Index 2 is the first payload byte, which echoes the command.
                            if (rString[0] == 0xF0 && rString[2] == 'x' && rlen > 6)
                            {
                                comport = port;
                                comFound = true;
                                device = DeviceType.Normal;
                                // Leaves the rate loop; the check below then leaves the port loop.
                                break;
                            }
                        }
                        else
                        {
                            port.Close();
                        }
                    }
                    if(comFound)
                        break;
                }
            }
            catch (System.Exception)
            {
            }
            return comFound;
        }
        
        /// <summary>
        /// Probes USB by opening and closing it, then scans the serial ports. A serial port that is
        /// found is left open for later SERIAL exchanges.
        /// </summary>
        public void getConnectedLoggers()
        {
            USB_PRESENT = usbOpen();
            usbClose();
            SERIAL_PRESENT = getComPort();
            if (SERIAL_PRESENT)
            {
                comport.Open();
            }
        }

        /// <summary>
        /// Tries USB first with the 'x' command. It then reconfigures comport to portName at 9600
        /// 8N1 and tries again. Returns "USB", "SERIAL" or "NO DEVICE"; a serial exception is shown
        /// in a message box before "NO DEVICE" is returned.
        /// </summary>
        public string detect(string portName)
        {
            byte[] cmd = new byte[1];
            UInt32 rxLen = 0;
            cmd[0] = (byte)'x';
            rxLen = sendMsg(cmd, true, "USB");         
            // sendMsg strips the frame header, so rxBuf[0] is the echoed command byte.
            if (rxLen > 0 && rxBuf[0] == 'x')
                return "USB";
            try
            {
                if (comport.IsOpen)
                {
                    comport.Close();
                    // Short pause after closing, before the port is reconfigured and reopened.
                    System.Threading.Thread.Sleep(20);
                }
                comport.PortName = portName;
                comport.BaudRate = 9600;
                comport.DataBits = 8;
                comport.Parity = Parity.None;
                comport.StopBits = StopBits.One;
                comport.Open();
                rxLen = sendMsg(cmd, true, "SERIAL");
                if (rxLen > 0 && rxBuf[0] == 'x')
                    return "SERIAL";
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "NO DEVICE";
            }
            return "NO DEVICE";
        }

        /// <summary>
        /// Frames msg, sends it over commsType and, when reply is true, polls for the answer for up
        /// to one second. Returns the reply payload length, with the payload copied to rxBuf.
        /// Returns 0 on send failure, timeout, bad checksum, bad length or when reply is false. An
        /// unrecognised commsType sends nothing and, when waiting, times out. Checksum and length
        /// failures also show a message box.
        /// </summary>
        public UInt32 sendMsg(byte[] msg, bool reply, string commsType)
        {
            List<byte> ReceiveArray = new List<byte>();
            DateTime startTime;
            bool timeOut = false;
            uint bytesWritten = 0, bytesRead = 0;
            UInt32 rxMessage = 0, replyLength = 0;
            FTDI.FT_STATUS ftStatus;
            // The frame needs msg.Length + 4 bytes of the 256-byte buffer, and the length byte
            // holds msg.Length truncated to 8 bits.
            Array.Clear(txbuf, 0, txbuf.Length);
            // The XOR checksum is seeded with the length. For msg {0xD1, 0x57} it is 2 ^ 0xD1 ^
            // 0x57 = 0x84, which gives the frame F0 02 D1 57 84 F2.
            int bChk = msg.Length, i, j;
            txbuf[0] = 0xF0;
            txbuf[1] = (byte)msg.Length;
            for (i = 0, j = 2; i < msg.Length; i++)
            {
                txbuf[j] = msg[i];
                bChk ^= msg[i];
                j++;
            }
            txbuf[j++] = (byte)bChk;
            txbuf[j++] = 0xF2;

            if (commsType == "USB")
            {
                // USB is opened on each call and set to 115200 each time. It is closed here on a
                // write failure, and otherwise after the reply or at the end.
                if (usbOpen())
                {
                    myFtdiDevice.SetBaudRate(115200);
                    ftStatus = myFtdiDevice.Write(txbuf, j, ref bytesWritten);
                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    {
                        usbClose();
                        return 0;
                    }
                }
                else
                    return 0;
            }
            else if (commsType == "SERIAL")
            {
                try
                {
                    if (!comport.IsOpen)
                        comport.Open();
                    // Drops stale input so the poll below sees only this command's reply.
                    comport.DiscardInBuffer();
                    comport.Write(txbuf, 0, j);
                }
                catch (System.Exception)
                {
                    // An exception on open or write returns 0 without waiting for a reply.
                    return 0;
                }
            }

            if (reply)
            {
                Array.Clear(rxBuf, 0, rxBuf.Length);
                // Start of the one-second limit, which covers the whole reply rather than each
                // byte.
                startTime = DateTime.Now;
                uint numBytesInRxBuf = 0;
                do
                {
                    if (commsType == "USB")
                        myFtdiDevice.GetRxBytesAvailable(ref numBytesInRxBuf);
                    else if (commsType == "SERIAL")
                        numBytesInRxBuf = (uint)comport.BytesToRead;
                    if (numBytesInRxBuf > 0)
                    {
                        bytesRead = 0;
                        byte[] dataBuf = new byte[numBytesInRxBuf];
                        if (commsType == "USB")
                            myFtdiDevice.Read(dataBuf, numBytesInRxBuf, ref bytesRead);
                        else if (commsType == "SERIAL")
                            bytesRead = (uint)comport.Read(dataBuf, 0, (int)numBytesInRxBuf);
                        foreach (byte b in dataBuf)
                            ReceiveArray.Add(b);
                        rxMessage += bytesRead;
                    }
                    // A frame is complete once it holds the payload plus header, length, checksum
                    // and trailer, so a 2-byte payload needs 6 bytes.
                    if (rxMessage > 2 && ReceiveArray[0] == 0xF0)
                    {
                        replyLength = ReceiveArray[1];
                        if (rxMessage >= (replyLength + 4))
                            break;
                    }
                    TimeSpan timeElapsed = ((DateTime.Now) - startTime);
                    if (timeElapsed.TotalSeconds > 1.0d)
                    {
                        timeOut = true;
                        break;
                    }
                } while (true);
                // USB is closed whether or not the reply arrived.
                if(commsType=="USB")
                    usbClose();
                // A timeout gives 0 without a message; the failures below show a message box and
                // also return 0.
                if (timeOut)
                    replyLength = 0;
                else if (rxMessage > 4 && rxMessage < 252)
                {
                    // Seeding with the length byte and XORing through the checksum byte gives 0
                    // for a frame built as above: 02 ^ D1 ^ 57 ^ 84 = 0. The loop stops before the
                    // trailing 0xF2.
                    byte checksum = ReceiveArray[1];
                    for (i = 2; i < ReceiveArray.Count - 1; i++)
                        checksum ^= ReceiveArray[i];
                    if (checksum == 0)
                    {
                        // Payload length is the total minus header, length, checksum and trailer.
                        // Copying from index 2 puts the echoed command at rxBuf[0].
                        replyLength = (UInt32)ReceiveArray.Count - 4;
                        ReceiveArray.CopyTo(2, rxBuf, 0, (int)replyLength);
                    }
                    else
                    {
                        MessageBox.Show("\n\nCRC ERROR!!\t\n\n", "COMMS ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        replyLength = 0;
                    }
                }
                else
                {
                    MessageBox.Show("\n\nMESSAGE LENGTH OVERFLOW!!\t\n\n", "COMMS ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    replyLength = 0;
                }
            }
            else if (commsType == "USB")
                usbClose();
            return replyLength;
        }

        /// <summary>
        /// Sends 'I' and returns the 11 ASCII characters after the echoed command, or an empty
        /// string on any failure.
        /// </summary>
        public string readLoggerID(string commsType)
        {
            byte[] cmd = new byte[1];
            UInt32 rxLen = 0;

            cmd[0] = (byte)'I';
            rxLen = sendMsg(cmd, true, commsType);
            if (rxLen > 0 && rxBuf[0] == 'I')
                return Encoding.ASCII.GetString(rxBuf, 1, 11);
            return "";
        }

        /// <summary>
        /// Sends 'x' and returns the 8 ASCII characters after the echo, or an empty string.
        /// </summary>
        public string readVersion(string commsType)
        {
            byte[] cmd = new byte[1];
            UInt32 rxLen = 0;

            cmd[0] = (byte)'x';
            rxLen = sendMsg(cmd, true, commsType);
            if (rxLen > 0 && rxBuf[0] == 'x')
                return Encoding.ASCII.GetString(rxBuf, 1, 8);
            return "";
        }

        /// <summary>
        /// Sends D1 82 and checks that both bytes are echoed. It returns the big-endian value of
        /// payload bytes 2–3, and payload byte 4 times 30, both as strings. For example, bytes 01
        /// 2C 04 give "300" and "120". On failure both strings are empty.
        /// </summary>
        public string[] readGPSParameters(string commsType)
        {
            byte[] cmd = new byte[2];
            UInt32 rxLen = 0;
            string[] threshold = { "", "" };
            
            cmd[0] = 0xD1;
            cmd[1] = 82;
            rxLen = sendMsg(cmd, true, commsType);
            if (rxLen > 0 && rxBuf[0] == 0xD1 && rxBuf[1] == 82)
            {
                int h = rxBuf[2] * 256 + rxBuf[3];
                int v = rxBuf[4] * 30;
                threshold[0] = h.ToString();
                threshold[1] = v.ToString();
                return threshold;
            }
            return threshold;
        }

        /// <summary>
        /// Sends the interval and the offset as one D1 'W' command, then sends the ID as an 'H'
        /// command without waiting for a reply. Returns true only when the first reply is exactly
        /// the 2-byte echo D1 'W'; the ID send never affects the result.
        /// </summary>
        public bool writeLoggerConfig(int logInterval, int gmtOffset, string ID, string commsType)
        {
            bool retVal = false;
            int sentInterval;
            UInt32 rxLen = 0;
            int failCount = 0;

            // An interval of 0 is sent as 1.
            if(logInterval==0)
                sentInterval=1;
            else
                sentInterval = logInterval;
            // Takes at most 11 characters, turns spaces into underscores, then converts them to
            // ASCII bytes.
            byte[] idBytes = Encoding.ASCII.GetBytes((ID.Substring(0,ID.Length>11?11:ID.Length)).Replace(' ','_'));
            //Initialise Logging Interval
            byte[] cmd = new byte[6];

            cmd[0] = 0xD1;
            cmd[1] = Convert.ToByte('W');
            // Big-endian split: 300 gives 1 and 44. Values above 65535 lose their high bits.
            cmd[2] = (byte)(sentInterval / 256);
            cmd[3] = (byte)(sentInterval % 256);
            // Offset in units of 30, truncated toward zero. 120 gives 4, and -90 gives -3, which
            // the byte cast stores as 253.
            cmd[4] = (byte)(gmtOffset / 30);
            cmd[5] = 1;
            rxLen = sendMsg(cmd, true, commsType);
            if (rxLen == 2)
            {
                if (rxBuf[0] != 0xD1 || rxBuf[1] != 'W')
                    failCount++;
            }
            else
                failCount++;

            rxLen = 0;
            // Fixed 20-byte payload: 'H', then the ID, zero-padded after it.
            byte[] cmd2 = new byte[20];
            cmd2[0] = (byte)'H';
            Array.Copy(idBytes, 0, cmd2, 1, idBytes.Length);
            rxLen = sendMsg(cmd2, false, commsType);


            if (failCount != 0)
                retVal = false;
            else
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Requests size bytes from block at offset pos with command B1 52. On an echoed reply it
        /// copies them from rxBuf, after the 2-byte echo, into ptr, which must hold size bytes, and
        /// returns size; otherwise it returns 0. The reply length is not checked against size.
        /// </summary>
        public int flashReadData(byte[] ptr, byte size, int block, UInt32 pos, string commsType)
        {
            UInt32 rxLen = 0;

            byte[] cmd = new byte[6];
            cmd[0] = 0xB1;
            cmd[1] = 0x52;
            // Only the block's low 8 bits are sent.
            cmd[2] = (byte)block;
            // The offset goes low byte first, unlike the big-endian fields elsewhere: 0x1234 gives
            // 0x34 then 0x12. Only the low 16 bits of pos are sent.
            cmd[3] = (byte)(pos % 256);
            cmd[4] = (byte)(pos / 256);
            cmd[5] = size;

            rxLen = sendMsg(cmd, true, commsType);
            if (rxLen > 0 && rxBuf[0] == 0xB1 && rxBuf[1] == 0x52)
            {
                Array.Copy(rxBuf, 2, ptr, 0, size);
                return size;
            }
            return 0;
        }

        /// <summary>
        /// Reads the first 32 bytes of blocks 0 to 31. It counts the blocks whose byte 0 has high
        /// nibble 1 and whose 16-bit value at offset 16 is not 0xFFFF. Among those it reports the
        /// lowest 32-bit value at offset 8 and the block that holds it. BitConverter reads both
        /// values in the machine's byte order.
        /// </summary>
        public Int32 getUsedGPSBlockCount(ref uint lowestSeq, ref uint lowestBlk, string commsType)
        {
            Int32 blkCount = 0;
            Int32 rxLen;
            uint _seq;
            byte[] gRxBuf = new byte[256];

            // Starting value. A block whose value is not below 0x0FFFFFFF is counted but never
            // chosen. If no block is chosen, lowestBlk keeps the caller's value.
            lowestSeq = 0x0FFFFFFF;
            for (int i = 0; i < 32; i++)
            {
                // A failed read returns 0, so that block is skipped and the scan continues.
                rxLen = flashReadData(gRxBuf, 32, i, 0, commsType);
                if (rxLen > 0 && (gRxBuf[0] & 0xF0) == 0x10 && BitConverter.ToUInt16(gRxBuf, 16) != 0xFFFF)
                {
                    blkCount++;
                    _seq = BitConverter.ToUInt32(gRxBuf, 8);
                    if (_seq < lowestSeq)
                    {
                        lowestSeq = _seq;
                        lowestBlk = (uint)i;
                    }
                }
            }
            return blkCount;
        }

        /// <summary>
        /// Maps a code to an address. 0 gives 0x10000, and each further leading 1 bit lowers the
        /// result by 0x1000. So 0xF000 (four bits) gives 0xC000, and 0xFFFE (fifteen bits) gives
        /// 0x1000. 0xFFFD and every unlisted code give 0x10000.
        /// </summary>
        public long getFAddr(ushort code)
        {
            switch (code)
            {
                case 0:
                    return 0x10000;
                case 0x8000:
                    return 0xF000;
                case 0xC000:
                    return 0xE000;
                case 0xE000:
                    return 0xD000;
                case 0xF000:
                    return 0xC000;
                case 0xF800:
                    return 0xB000;
                case 0xFC00:
                    return 0xA000;
                case 0xFE00:
                    return 0x9000;
                case 0xFF00:
                    return 0x8000;
                case 0xFF80:
                    return 0x7000;
                case 0xFFC0:
                    return 0x6000;
                case 0xFFE0:
                    return 0x5000;
                case 0xFFF0:
                    return 0x4000;
                case 0xFFF8:
                    return 0x3000;
                case 0xFFFC:
                    return 0x2000;
                case 0xFFFE:
                    return 0x1000;
                case 0xFFFD:
                    return 0x10000;
                default:
                    return 0x10000;
            }
        }

        /// <summary>
        /// Asks the logger to change rate with C1 41 and an index. It then reopens comport at the
        /// new rate and repeats the command as a check. Returns the requested rate if the repeat is
        /// echoed with the same index, and 9600 otherwise.
        /// </summary>
        public int setBaud(int baudrate)
        {
            byte[] cmd = new byte[3];
            int baud = 0;
            int nxtBaud;
            UInt32 rxLen = 0;


            cmd[0] = 0xC1;
            cmd[1] = 0x41;
            baud = baudrate;
            // The cases are 9600, 19200, 38400, 56000 and 115200 written in hex. Any other rate
            // sends index 0.
            switch (baudrate)
            {
                case 0x2580:
                    cmd[2] = 0;
                    break;
                case 0x4B00:
                    cmd[2] = 1;
                    break;
                case 0x9600:
                    cmd[2] = 2;
                    break;
                case 0xDAC0:
                    cmd[2] = 3;
                    break;
                case 0x1C200:
                    cmd[2] = 4;
                    break;
                default:
                    cmd[2] = 0;
                    break;
            }
            // Sent at the old rate; its reply is not checked.
            rxLen = sendMsg(cmd, true, "SERIAL");
            try
            {
                comport.Close();
                // Short pause between closing and reopening at the new rate.
                System.Threading.Thread.Sleep(20);
                comport.BaudRate = baud;
                comport.Open();
                rxLen = sendMsg(cmd, true, "SERIAL");
                if (rxLen > 0 && rxBuf[0] == 0xC1 && rxBuf[1] == 0x41 && rxBuf[2] == cmd[2])
                {
                    nxtBaud = baud;
                }
                else
                {
                    // Falls back to 9600 on the host side when the check fails.
                    comport.Close();
                    System.Threading.Thread.Sleep(20);
                    comport.BaudRate = 9600;
                    comport.Open();
                    nxtBaud = 9600;
                }
            }
            catch (System.Exception)
            {
                // An exception returns 9600 without any further port changes.
                nxtBaud = 9600;
            }
            return nxtBaud;
        }

        /// <summary>
        /// Sends command B1 46 with count 32 and the 64-byte table below. It shows success only
        /// when the reply is exactly the 2-byte echo B1 46; otherwise it shows the failure box.
        /// </summary>
        public void clearLogger(string commsType)
        {
            byte[] cmdline = new byte[67];
            byte[] newEnds = new byte[]{
                  0x80,0x00,              //  ;Tag[0] Quad1 & Base block address
                  0x80,0x00,              //  ;Tag[1] Quad2 & End block address
                  0x21,0x08,              //  ;Tag[2] 1st / Lst profile address
                  0x21,0x08,              //  ;Tag[3] 1st / Lst normal address
                  0x10,0x00,              //  ;Tag[4] 1st / Lst emergency address
                  0x10,0x00,              //  ;Tag[5] Sed1 & Sed2 block address
                  0x10,0x00,              //  ;Tag[6] Sed3 & Seq block address
                  0x10,0x00,              //  ;Tag[7] Next send block address
                  0x10,0x00,              //  ;Tag[8] flash memory size
                  0x10,0x00,              //  ;Tag[9] Next event block address
                  0x10,0x00,              //  ;Tag[10] 1st/Lst Event address
                  0x10,0x00,              //  ;Tag[11] Reserved space
                  0x10,0x00,              //  ;Tag[12] Command line processor temp
                  0x10,0x00,              //  ;Tag[13] Temp space
                  0x10,0x00,              //  ;Tag[14] MCU ADC reading for 3.3V
                  0x10,0x00,              //  ;Tag[15] (40XX) On message S/N
                  0x10,0x00,              //  ;Tag[16] (41XX) Logger Slow minimum rate
                  0x10,0x00,              //  ;Tag[17] (42XX) Logger Fast minimum rate
                  0x10,0x00,              //  ;Tag[18] (43XX) Logger Slow cruise H rate
                  0x10,0x00,              //  ;Tag[19] (44XX) Logger Slow cruise V rate
                  0x10,0x00,              //  ;Tag[20] (45XX) Logger Fast cruise H rate
                  0x10,0x00,              //  ;Tag[21] (46XX) Logger Fast cruise V rate
                  0x10,0x00,              //  ;Tag[22] (47XX) Track file sequence S/N
                  0x10,0x00,              //  ;Tag[23] (48XX) Timezone minutes difference GMT
                  0x10,0x00,              //  ;Tag[24] (48XX) Ful beep time indicator
                  0x10,0x00,              //  ;Tag[25] (4AXX) Tiny Logger 1/16 Units
                  0x10,0x00,              //  ;Tag[26] (4BXX) Tiny logger 1/16 Secs
                  0x10,0x00,              //  ;Tag[27] (401X) Tiny Logger added bytes
                  0x10,0x00,              //  ;Tag[28] (402X) Pending command return types
                  0x10,0x00,              //  ;Tag[29] (403X) RFM Pending command identifier
                  0x10,0x00,              //  ;Tag[30] (404X) BACK 2 SAFE expansion byte
                  0x10,0x00,              //  ;Tag[31] (405X)
                  };
            // Overwrites the second byte of Tag[4] through Tag[31] (odd indices 9 to 63) with
            // 0x12, so each of those entries becomes 0x10,0x12. Tag[0]–Tag[3] keep the listed
            // values.
            newEnds[9] = 0x12;
            newEnds[11] = 0x12;
            newEnds[13] = 0x12;
            newEnds[15] = 0x12;
            newEnds[17] = 0x12;
            newEnds[19] = 0x12;
            newEnds[21] = 0x12;
            newEnds[23] = 0x12;
            newEnds[25] = 0x12;
            newEnds[27] = 0x12;
            newEnds[29] = 0x12;
            newEnds[31] = 0x12;
            newEnds[33] = 0x12;
            newEnds[35] = 0x12;
            newEnds[37] = 0x12;
            newEnds[39] = 0x12;
            newEnds[41] = 0x12;
            newEnds[43] = 0x12;
            newEnds[45] = 0x12;
            newEnds[47] = 0x12;
            newEnds[49] = 0x12;
            newEnds[51] = 0x12;
            newEnds[53] = 0x12;
            newEnds[55] = 0x12;
            newEnds[57] = 0x12;
            newEnds[59] = 0x12;
            newEnds[61] = 0x12;
            newEnds[63] = 0x12;

            cmdline[0] = 0xB1;
            cmdline[1] = 0x46;
            cmdline[2] = 32;
            // The 3 command bytes plus the 64 table bytes fill the 67-byte payload exactly.
            Array.Copy(newEnds, 0, cmdline, 3, 64);
            UInt32 rxLen = sendMsg(cmdline, true, commsType);
            if (rxLen == 2)
            {
                if (rxBuf[0] == 0xB1 && rxBuf[1] == 0x46)
                    MessageBox.Show("\n\nLogger Successfully Erased\t\t\n\n", "Erase Logger", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show("\n\nLogger NOT Erased!!\t\t\n\n", "Erase Logger", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
                MessageBox.Show("\n\nLogger NOT Erased!!\t\t\n\n", "Erase Logger", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void closeComPort()
        {
            if (comport.IsOpen)
                comport.Close();
        }

        #region MinLogger Functions and Variables

        public bool MiniAir_GetComPort()
        {
            bool comFound = false;

            return comFound;
        }

        /// <summary>
        /// Serial exchange in the MiniAir framing. It sends msg, or only listens when msg is null,
        /// then collects bytes until a whole frame arrives or timeOut milliseconds pass. When the
        /// 15-bit sum matches, it returns the payload length with the payload in rxStr. It returns
        /// 0 when the sum does not match. It returns -1 on an exception, or when the header and
        /// length never arrived.
        /// </summary>
        public int MiniAir_SendMsg(byte[] msg, byte[] rxStr, int timeOut)
        {
            byte[] TXbuf = new byte[256];
            byte[] RXbuf = new byte[64 * 1024];
            byte[] searchBuf = new byte[2];
            int searchIdx = 0;
            UInt16 msgLen = 0;
            UInt16 sum = 0;
            int msgSize = -1;

            try
            {
                if (msg != null)
                {
                    // For msg {0xBB} the frame is A0 A2 00 01 BB 00 BB B0 B3: nine bytes, the
                    // payload plus 8.
                    msgLen = (UInt16)msg.Length;
                    TXbuf[0] = 0xA0;
                    TXbuf[1] = 0xA2;
                    TXbuf[2] = (byte)(msgLen / 256);
                    TXbuf[3] = (byte)(msgLen % 256);
                    int i, j;
                    for (i = 0, j = 4; i < msgLen; i++)
                    {
                        TXbuf[j] = msg[i];
                        sum += msg[i];
                        j++;
                    }
                    // The sum of the payload bytes is kept to 15 bits and sent high byte first.
                    sum &= 0x7FFF;
                    TXbuf[j++] = (byte)(sum / 256);
                    TXbuf[j++] = (byte)(sum % 256);
                    TXbuf[j++] = 0xB0;
                    TXbuf[j++] = 0xB3;

                    if (!comport.IsOpen)
                        comport.Open();
                    // Stale input is dropped only when a message is sent; a listen-only call keeps
                    // whatever is buffered.
                    comport.DiscardInBuffer();
                    comport.Write(TXbuf, 0, j);
                }

                DateTime t0 = DateTime.Now;
                int numBytes = 0;

                do
                {
                    if (comport.BytesToRead > 0)
                    {
                        byte[] b1 = new byte[comport.BytesToRead];
                        comport.Read(b1, 0, b1.Length);

                        // Bytes before the A0 A2 header are skipped; once the header is seen,
                        // every later byte is stored after it.
                        for (int i = 0; i < b1.Length; i++)
                        {
                            if (searchIdx < 2)
                            {
                                searchBuf[searchIdx] = b1[i];
                                if (searchIdx == 0 && searchBuf[0] == 0xA0)
                                {
                                    searchIdx++;
                                }
                                else if (searchIdx == 1 && searchBuf[1] == 0xA2)
                                {
                                    RXbuf[0] = searchBuf[0];
                                    RXbuf[1] = searchBuf[1];
                                    numBytes = 2;
                                    searchIdx++;
                                }
                            }
                            else
                            {
                                RXbuf[numBytes++] = b1[i];
                            }
                        }
                    }
                    if (numBytes >= 4)
                    {
                        if (msgSize == -1)
                            msgSize = RXbuf[2] * 256 + RXbuf[3] + 8;
                        if (numBytes >= msgSize)
                            break;
                    }
                    TimeSpan dt;
                    dt = DateTime.Now - t0;
                    // timeOut counts from the send, not from the last byte received.
                    if (dt.TotalMilliseconds >= timeOut)
                        break;
                } while (true);

                // Recomputes the payload sum and compares it with the two bytes after the payload.
                // rxStr must hold the payload length.
                if (numBytes > 0 && msgSize>-1)
                {
                    sum = 0;
                    int j = 4;
                    int i;
                    for (i = 0; i < msgSize - 8; i++)
                    {
                        rxStr[i] = RXbuf[j];
                        sum += RXbuf[j];
                        j++;
                    }
                    sum &= 0x7FFF;
                    if (sum == ((RXbuf[j] * 256) + RXbuf[j + 1]))
                        return i;
                    else
                        return 0;
                }
            }
            catch (System.Exception)
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Opens portName at 38400 8N1 and sends the 0xBB request up to 12 times, with timeouts
        /// rising by 50 ms from 700 ms to 1250 ms. The first reply whose payload starts with 0x7C
        /// counts as a device. A fixed 9-byte 0x97 command is then sent, its reply is ignored, and
        /// true is returned. Exceptions are shown in a message box and give false.
        /// </summary>
        public bool MiniAir_Detect(string portName)
        {
            bool retVal = false;
            byte[] cmdWR = new byte[9];
            byte[] txstr = new byte[1024];
            byte[] msg_id = new byte[1] { 0xBB };  //Get ID
            try
            {
                if (comport.IsOpen)
                {
                    comport.Close();
                    System.Threading.Thread.Sleep(20);
                }
                comport.PortName = portName;
                comport.BaudRate = 38400;
                comport.DataBits = 8;
                comport.Parity = Parity.None;
                comport.StopBits = StopBits.One;
                comport.Open();
                for (int j = 0; j < 12; j++)
                {
                    Array.Clear(txstr, 0, txstr.Length);
                    int rxlen = MiniAir_SendMsg(msg_id, txstr, 700 + j * 50);
                    if (rxlen > 0)
                    {
                        if (txstr[0] == 0x7C)
                        {
                            cmdWR[0] = 0x97;
                            cmdWR[1] = 0x00;
                            cmdWR[2] = 0x00;
                            cmdWR[3] = 0x03;
                            cmdWR[4] = 0xE8;
                            cmdWR[5] = 0x00;
                            cmdWR[6] = 0x00;
                            cmdWR[7] = 0x03;
                            cmdWR[8] = 0x84;
                            rxlen = MiniAir_SendMsg(cmdWR, txstr, 1500);

                            return true;
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }

        /// <summary>
        /// Packs one GPS fix into the first 18 bytes of buf and returns 18. Byte 0 holds the years
        /// since 1980 doubled, plus a flag for a month above 7. Byte 1 holds the low three month
        /// bits above the day. For example, 2010-09-15 gives 61 and 47.
        /// </summary>
        public int MiniAir_EncodeGPS(ref gpsDataStruct gData, byte[] buf)
        {
            buf[0] = (byte)((gData.year - 1980) * 2 + (gData.month > 7 ? 1 : 0));
            buf[1] = (byte)((Convert.ToInt32((gData.month & 7) << 5) + gData.day));
            string sNum;
            byte[] bNum;
            // Seconds since midnight become five decimal digits packed one per nibble, with 16
            // added to byte 2 when dop is positive. For example, 12:34:56 is 45296, which gives 4,
            // 0x52 and 0x96.
            ulong v = (ulong)(gData.hour * 3600 + gData.minute * 60 + gData.second);
            sNum = String.Format("{0:00000}", v);
            bNum = Encoding.ASCII.GetBytes(sNum);
            buf[2] = (byte)(gData.dop > 0 ? 16 : 0);
            buf[2] += (byte)(bNum[0] & 15);
            buf[3] = (byte)(((bNum[1] & 15) << 4) + (bNum[2] & 15));
            buf[4] = (byte)(((bNum[3] & 15) << 4) + (bNum[4] & 15));

            // The fixed indices assume two integer digits for latitude; index 3, the decimal
            // separator, is skipped. A positive sign adds 16. For example, 51.12345 gives 0x15,
            // 0x11, 0x23 and 0x45.
            sNum = String.Format("{0:+00.00000;-00.00000}", gData.gps.latitude);
            bNum = Encoding.ASCII.GetBytes(sNum);
            buf[5] = (byte)(bNum[0] == 0x2B ? 16 : 0);
            buf[5] += (byte)(bNum[1] & 15);

            buf[6] = (byte)(((bNum[2] & 15) << 4) + (bNum[4] & 15));
            buf[7] = (byte)(((bNum[5] & 15) << 4) + (bNum[6] & 15));
            buf[8] = (byte)(((bNum[7] & 15) << 4) + (bNum[8] & 15));

            // Longitude has three integer digits, and index 4 is the separator. Its last fraction
            // digit shares byte 13 with the inverted low 4 bits of eInputs. For example, -1.5
            // gives 0x00, 0x01, 0x50, 0x00, then 0x0F when eInputs is 0.
            sNum = String.Format("{0:+000.00000;-000.00000}", gData.gps.longitude);
            bNum = Encoding.ASCII.GetBytes(sNum);
            buf[9] = (byte)(bNum[0] == 0x2B ? 16 : 0);
            buf[9] += (byte)(bNum[1] & 15);
            buf[10] = (byte)(((bNum[2] & 15) << 4) + (bNum[3] & 15));

            buf[11] = (byte)(((bNum[5] & 15) << 4) + (bNum[6] & 15));
            buf[12] = (byte)(((bNum[7] & 15) << 4) + (bNum[8] & 15));

            buf[13] = (byte)(((bNum[9] & 15) << 4) + (~gData.eInputs&15));

            // Speed and altitude are scaled by fixed factors and truncated. Altitude is stored
            // high byte first, and the byte casts keep only the low 8 bits of each part, so the
            // field holds values up to 65535.
            buf[14] = (byte)(gData.speed * 1.15152);
            ulong alt = (ulong)(gData.gps.altitude * 3.28083990);
            buf[15] = (byte)(alt / 256);
            buf[16] = (byte)(alt % 256);
            byte CRC = 0;
            // Byte 17 is the XOR of bytes 0 to 16.
            for (int i = 0; i < 17; i++)
                CRC ^= buf[i];
            buf[17] = CRC;
            return 18;
        }

        /// <summary>
        /// Sends B6 FF with a 5-second timeout. It shows success only when the reply payload starts
        /// with 0x7B; any other reply or an exception shows the failure box.
        /// </summary>
        public void MiniAir_ClearLogger()
        {
            try
            {
                byte[] txstr = new byte[256];
                byte[] msg_id = new byte[2] { 0xB6, 0xFF };

                int rxLen = MiniAir_SendMsg(msg_id, txstr, 5000);
                if (rxLen > 0 && txstr[0] == 0x7B)
                {
                    MessageBox.Show("\n\nMiniLogger Successfully Erased\t\t\n\n", "Erase Logger", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (System.Exception)
            {
            }
            MessageBox.Show("\n\nMiniLogger NOT Erased!!\t\t\n\n", "Erase Logger", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion
    }
}
