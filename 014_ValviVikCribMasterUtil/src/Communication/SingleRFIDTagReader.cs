using System;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace ValviVik.CribMaster.Util.Communication
{
    /// <summary>
    /// Finds a single-tag RFID reader by sending a firmware-version request to serial ports and
    /// switches on its paper sensor. Incoming data is framed and parsed, and the last tag is held
    /// as hex text until it is collected.
    /// </summary>
    public class SingleRFIDTagReader : IDisposable
    {

        /*
         * 
         * 

3. Get Firmware version
> 10 01 FF 00 05 26 10 02 
< 10 01 80 00 8C 08 09 09 IO 23 10 02 


01FF00 0526
8180 0 8C 8A 09 09 0A 2E 
 
4. Turn on Paper Sensor
 > 10 01 FF 13 17 01 8E EE 10 02 

01FF 13 17 0 1C 4D 
8000 13 17 0 A2 E9    (in 19200 baud)
  
5. Turn off Paper Sensor
 > 10 01 FF 13 17 00 9F FF 10 02

01FF 13 17 0 DD AF
8000 13 17 0 55 F7   (in 19200 baud)

 */

        #region private fields
        private object _syncObject = new Object();
        private bool _disposed = false;
        /// <summary>
        /// Raw chunks read from the port wait here until a chunk ending in 10 02 lets FrameGenTopX
        /// join them into whole frames.
        /// </summary>
        private Queue<Fragment> FQ = null;
        #endregion


        #region Public properties

        #region IsTagAvailable Property
        /// <summary>
        /// True when a tag has been read and not yet collected
        /// </summary>
        /// <remarks>
        /// NOTE: Once a tag is collected through GetTagValue, it is not available again until a new tag is read
        /// </remarks>
        public bool IsTagAvailable
        {
            get
            {
                return !String.IsNullOrEmpty(TagDeposit);
            } 
        }

        #endregion


        #region GetTagValue property

        /// <summary>
        /// Returns the last tag read
        /// </summary>
        /// <remarks>
        /// When GetTagValue is accessed, the stored tag is cleared
        /// </remarks>
        public string GetTagValue
        {
            get
            {
                // Check IsTagAvailable first: TagDeposit stays null until the first tag is parsed,
                // and string.Copy throws on null.
                var str = string.Copy(TagDeposit);
                TagDeposit = String.Empty;
                return str;
            }
        }
        #endregion


        #region ReaderExists

        public bool ReaderExists
        {
            get
            {
                return (GenTopSerial != null);
            }
        }
        #endregion ReaderExists

        #endregion

        #region private properties
        /// <summary>
        /// returns open comm port when an RFID reader is found
        /// NULL if no RFID reader was found.
        /// </summary>
        public SerialPort GenTopSerial { get; private set; }

        public string FirmWareVersion
        {
            get;
            private set;
        }

        private int ReaderPortOverride { get; set; }

        private bool SensorEnabled { get; set; }
        private string FirmWareVersionX { get; set; }
        private string TagDeposit { get; set; }
        #endregion private properties

        /// <summary>
        /// Set only by the COM1-COM9 scan, and shared by every instance. Once it is above zero,
        /// later constructors probe only that port.
        /// </summary>
        public static int RFIDSingleTagReaderPort = 0;

        #region Construct / Destruct
        public SingleRFIDTagReader()
            : this(0)
        {
        }

        /// <summary>
        /// PortOverride below zero skips the search, zero scans COM1-COM9, and above zero probes
        /// only that port. A remembered port replaces any argument, negative ones included.
        /// </summary>
        public SingleRFIDTagReader(int PortOverride)
        {
            ReaderPortOverride = PortOverride;
            // use the port where a reader was found before
            if (SingleRFIDTagReader.RFIDSingleTagReaderPort > 0)
                ReaderPortOverride = SingleRFIDTagReader.RFIDSingleTagReaderPort;

            SensorEnabled = false;

            GenTopSerial = null;
            FQ = new Queue<Fragment>();

            // Probing blocks the calling thread for at least 100 ms per port that opens, plus 100
            // ms more when a reader answers.
            OpenSingleRFIDTagReader();
        }

        ~SingleRFIDTagReader()
        {
            Dispose(false);
        }

        #endregion construct / destruct

        #region open serial port
        /// <summary>
        /// Only a successful probe sets GenTopSerial, and ReaderExists depends only on that. The
        /// returned port is not used by the constructor.
        /// </summary>
        private SerialPort OpenSingleRFIDTagReader()
        {
            var DefaultMax = 9;

            var rfidfound = false;

            // get the list of serial ports
            SerialPort hCom = null;

            if (ReaderPortOverride < 0)
            {
                // Process disbled so it won't look for reader ... 
                return null;
            }

            // A port given explicitly is not stored in RFIDSingleTagReaderPort. Only the scan
            // below records where a reader was found.
            if (ReaderPortOverride > 0)
            {
                // Probe the configured port to see if the RFID device is there
                // try to open the port
                hCom = OpenCommPort(ReaderPortOverride);
                if (hCom != null)
                {
                    // We connected to it, send the probe command
                    if (GetGenTopVersion(hCom))
                    {
                        rfidfound = true;
                        GenTopSerial = hCom;
                    }
                    else
                        // wrong port, close it.
                        CloseCommPort(hCom);
                }
            }
            else
            {
                var ports = SerialPort.GetPortNames();

                // Probe for RFID 
                for (int i = 1; i <= DefaultMax && !rfidfound; i++)
                {
                    // try to open the port
                    hCom = OpenCommPort(i);

                    if (hCom != null)
                    {
                        // We connected to it, send the probe command
                        if (GetGenTopVersion(hCom))
                        {
                            rfidfound = true;
                            GenTopSerial = hCom;
                            SingleRFIDTagReader.RFIDSingleTagReaderPort = i;
                        }
                        else
                            // wrong port, close it.
                            CloseCommPort(hCom);
                    }
                }
            }
            return hCom;
        }
        #endregion


        #region GetGenTopVersion

        /// <summary>
        /// common code for reader to get version
        /// </summary>
        /// <param name="hCom">serial port</param>
        /// <returns>True if version number was received</returns>
        private bool GetGenTopVersion(SerialPort hCom)
        {
            // Assume reader is not connected unless we get the version
            var rfidConnected = false;


            // build the get version command and send it
            byte[] SendBuff = BuildCommandPacket(GenTopCommand.GetFirmWareVersion);

            if (hCom != null)
            {
                // send version command
                WriteToPort(SendBuff, hCom);

                // The whole reply must arrive within this 100 ms. A slower or partial reply fails
                // the probe, and the port is closed.
                System.Threading.Thread.Sleep(100);

                // look for a reply from the reader
                if (hCom.BytesToRead > 0)
                {
                    // create a byte array to hold the response
                    byte[] ReceiveBuffer = new byte[hCom.BytesToRead];

                    // read the buffer
                    int BytesReceived = hCom.Read(ReceiveBuffer, 0, hCom.BytesToRead);

                    // parse the response
                    if (BytesReceived > 0)
                    {
                        // Only a reply parsed as command 0 sets FirmWareVersion. Any other reply
                        // leaves it empty, so this port is not taken as the reader.
                        ParseGenTop(ReceiveBuffer, BytesReceived);
                        if (!string.IsNullOrEmpty(FirmWareVersion))
                        {
                            rfidConnected = true;
                            // Enable auto frame and paper sensor.
                            EnableGenTopPaperSensor(hCom, true); 
                        }
                    }
                }
            }
            return rfidConnected;
        }
        #endregion



        #region EnableGenTopPaperSensor 
        /// <summary>
        /// Enables the paper sensor and auto frame on the reader.
        /// </summary>
        /// <remarks>
        /// This should be left enabled for applications, but can be turned off as follows:
        /// 
        ///    EnableGenTopPaperSensor(false)     ' turn off paper sensor
        ///    EnableGenTopPaperSensor(true)      ' turn on paper sensor
        ///    
        /// </remarks>
        /// <param name="hCom"></param>
        /// <param name="bEnable"></param>
        private void EnableGenTopPaperSensor(SerialPort hCom, bool bEnable)
        {
            byte[] SendBuff;

            // Save enabled state
            SensorEnabled = bEnable;

            // build the command packet
            SendBuff = BuildCommandPacket(GenTopCommand.SetReaderHardwareinfo, SensorEnabled);

            // send the command, just in case
            if (hCom != null)
            {
                WriteToPort(SendBuff, hCom);

                System.Threading.Thread.Sleep(100);

                // The reply is read and thrown away so it is not left in the port buffer for
                // ReadGenTop to frame.
                if (hCom.BytesToRead > 0)
                {
                    // create a byte array to hold the response
                    byte[] ReceiveBuffer = new byte[hCom.BytesToRead];

                    // read the response, shouldn't be any, but just in case ...
                    // read the buffer
                    int BytesReceived = hCom.Read(ReceiveBuffer, 0, hCom.BytesToRead);

                    // parse the response
                    if (BytesReceived > 0)
                    {
                    }
                }
            }
        }
        #endregion



        #region ParseGenTop

        /// <summary>
        /// Expects one frame, 10 01 ... CRC high, CRC low, 10 02, at least 10 bytes long, whose
        /// first dwLength bytes may still hold doubled 0x10 bytes.
        /// </summary>
        private void ParseGenTop(byte[] Rec, int dwLength)
        {
            // 80 and 19 are decimal, that is 0x50 and 0x13.
            const System.Byte RFID_RCV_READER_INFORMATION = 80;  //* Read Hardware Information command */
            const System.Byte RFID_RCV_HEARTBEAT_TAG = 19;  //* Auto frame responses */

            const System.Byte OPERATION_REGION_CODE = 0;

            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            System.UInt16 crc;
            ushort crclo, crchi;
            byte[] b;
            string u;


            // if most basic lead in and leadout bytes are wrong
            // we didn't get a valid packet.
            if (dwLength <= 9 || Rec[0] != 16)
                return;
            // Anything that does not open with 10 01 and close with 10 02 is dropped without a
            // trace.
            if (Rec[1] != 1)
                return;

            if (Rec[dwLength - 2] != 16)
                return;
            if (Rec[dwLength - 1] != 2)
                return;

            // Calculate the CRC: starts with the 3rd char and ends 4 char before the end
            buf = new System.Text.StringBuilder();

            // CRC covers indexes 2 to dwLength-5. For a 10-byte frame that is indexes 2-5, with
            // the CRC at 6-7 and 10 02 at 8-9.
            crc = GetCRC(Rec.SkipWhile((s, index) => index < 2).ToArray(), dwLength - 6);

            b = BitConverter.GetBytes(crc);
            // GetBytes order follows the CPU, so this branch always yields the high and low byte
            // the way the frame carries them.
            if (BitConverter.IsLittleEndian)
            {
                crchi = b[1];
                crclo = b[0];
            }
            else
            {
                crchi = b[0];
                crclo = b[1];
            }

            if ((crchi != Rec[dwLength - 4]) || (crclo != Rec[dwLength - 3]))
            {
            }

            // Dispatches on the byte at offset 4 of the still-escaped frame.
            switch (Rec[4])
            {
                case 0: // get reader information (Version number)
                    {
                        if (Rec[6] == 1) buf.Append("USA ");
                        if (Rec[6] == 2) buf.Append("Japan ");
                        if (Rec[6] == 3) buf.Append("European Union ");

                        if (Rec[7] == 9) buf.Append("Single RFID Reader ");

                        string lpseparator = " (Sensor Disabled)";
                        if (SensorEnabled == true)
                            lpseparator = " (Sensor Enabled)";
                        
                        // Bytes 9 and 10 are shown in decimal, so 1 and 12 give "Version 1.12".
                        u = string.Format("Version {0:d}.{1:d}", (int)Rec[9], (int)Rec[10]);

                        buf.Append(u);
                        // FirmWareVersion leaves out the sensor suffix and FirmWareVersionX
                        // includes it.
                        FirmWareVersion = buf.ToString();
                        buf.Append(lpseparator);
                        FirmWareVersionX = buf.ToString();

                        break;
                    }
                case RFID_RCV_READER_INFORMATION:  //*** 0x50: ***  set reader hardware info */
                    {
                        if ((Rec[5] != OPERATION_REGION_CODE)) // not OperatingRegion successfully)
                        {
                            // error from firmware
                            break;
                        }

                        // Six 100 ms beeps block the reading thread for about 0.6 s.
                        Console.Beep(500, 100);
                        Console.Beep(600, 100);
                        Console.Beep(700, 100);
                        Console.Beep(800, 100);
                        Console.Beep(900, 100);
                        Console.Beep(1000, 100);

                        break;
                    }
                case RFID_RCV_HEARTBEAT_TAG:
                    {
                        // Lengths 10 and 12 are counted before 0x10 pairs are collapsed.
                        if (dwLength == 10)  // command return location code or operating region code signal
                        {
                            break;
                        }
                        if (dwLength == 12)    // user session buzz, unneeded on PC side
                        {
                            break;
                        }
                        // The 25-byte minimum is also checked before unescaping.
                        if (dwLength >= 25)   // read tag      
                        {
                            // Collapses escaped 10 10 pairs in place. It rewrites only the first
                            // dwLength bytes, so FrameGenTop's copy of the bytes after this frame
                            // is untouched.
                            var remlen = RemoveDouble10(Rec, dwLength);
                            if (Rec[8] == 14)    // tag response   
                            {

                                // Tag bytes start at index 11. The 15 dropped bytes are the first
                                // 11 and the last 4 (CRC and 10 02), so a 25-byte unescaped frame
                                // yields 10 bytes, or 20 hex characters.
                                string hx = GetTagHexString(Rec.SkipWhile((s, index) => index < 11).ToArray(), remlen - 15);

                                TagDeposit = hx;
                            }
                        }
                        break;
                    }
                default: break;
            }
        }
        #endregion ParseGenTop

        #region  utility functions
        /// <summary>
        /// Returns the new length. Bytes from there up to nLen keep their old values.
        /// </summary>
        int RemoveDouble10(byte[] str, int nLen)
        {
            var szTmp = new byte[nLen];
            int i;
            int nLen2 = 0;

            for (i = 0; i < nLen; i++)
            {
                // Zeroing the dropped byte stops it pairing with the next one, so 10 10 10 10
                // becomes 10 10, not 10.
                if ((i > 0) && (str[i] == '\x10') && (str[i - 1] == '\x10'))
                    str[i] = (byte)'\0';
                else
                    szTmp[nLen2++] = str[i];
            }

            for (i = 0; i < nLen2; i++)
                str[i] = szTmp[i];
            return nLen2;
        }

        /// <summary>
        /// Two uppercase hex digits per byte with no separator, so 0A FF gives "0AFF".
        /// </summary>
        string GetTagHexString(byte[] str, int nLen)
        {
            string t;
            StringBuilder sb = new StringBuilder();

            for (int lpi = 0; lpi < nLen; lpi++)
            {
                t = String.Format("{0:X2}", str[lpi]);
                if (!String.IsNullOrEmpty(t)) 
                    sb.Append(t);
            }
            return sb.ToString();
        }

        #endregion

        #region write and open SerialPort

        private void WriteToPort(byte[] buffer)
        {
            WriteToPort(buffer, GenTopSerial);
        }
        private void WriteToPort(byte[] buffer, SerialPort serialPort)
        {
            // will prevent two threads from trying to access port at the same time.
            lock (_syncObject)
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    // just in case it's not open??
                    try
                    {
                        // A failed write is swallowed and shows up only as a missing reply.
                        serialPort.Write(buffer, 0, buffer.Length);
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        private SerialPort OpenCommPort(int SomePort)
        {
            // serial port of interest
            string port;
            SerialPort lpReturn;
            lpReturn = null;

            if (SomePort <= 0)
                return lpReturn;

            // "{0:#}" writes the number without padding, so 3 gives "COM3".
            port = String.Format("COM{0:#}", SomePort);   // this makes a string COM1, COM2, ...

            // process: open RFID using this port
            // Default communications parameters to reader for comms are:
            // 19200, No Parity, 8 data and 1 Stop =>19200, N, 8, 1
            // make sure we have that port
            var ports = SerialPort.GetPortNames();
            // The name is matched case-insensitively, and the spelling reported by the system is
            // the one opened.
            port = ports.FirstOrDefault(sp => sp.Equals(port, StringComparison.OrdinalIgnoreCase));
            if (String.IsNullOrEmpty(port))
                return lpReturn;

            // Create objet and setup defaults
            try
            {
                lpReturn = new SerialPort(port);
                
                lpReturn.BaudRate = 19200;
                lpReturn.Parity = Parity.None;
                lpReturn.DataBits = 8;
                lpReturn.StopBits = StopBits.One;

                // A port that is busy or missing makes Open throw, and the null return makes the
                // scan skip it.
                lpReturn.Open();
            }
            catch (System.IO.IOException)
            {
                CloseCommPort(lpReturn);
                lpReturn = null;
            }
            catch (Exception)
            {
                lpReturn = null;
            }
            return lpReturn;
        }

        private void CloseCommPort(SerialPort TheHandle)
        {
            // check to see if open before closing
            if (TheHandle != null)
            {
                if (TheHandle.IsOpen)
                {
                    TheHandle.Close();
                }
                TheHandle = null;
            }
        }

        #endregion write and open SerialPort
        #region BuildGetFirmWareVersionCommand
        private byte[] BuildGetFirmWareVersionCommand()
        {
            var Rc = new List<byte>() { 0x01, 0xFF, 0x00 };  // Command is 0, the user information.
            return Rc.ToArray();
        }
        #endregion

        #region BuildSetReaderHardwareInfoCommand
        private byte[] BuildSetReaderHardwareInfoCommand(bool bEnable)
        {
            var Rc = new List<byte>();
            Rc.Add(0x01);
            Rc.Add(0xFF);
            Rc.Add(0x13);
            Rc.Add(0x17);
            if (bEnable) Rc.Add(0x01);
            else Rc.Add(0x00);
            return Rc.ToArray();
        }
        #endregion
        #region  BuildCommandPacket

        private byte[] BuildCommandPacket(GenTopCommand genTopCommand)
        {
            return BuildCommandPacket(genTopCommand, null);

        }

        /// <summary>
        /// Builds 10 01, the command bytes, CRC high and low, then 10 02. The CRC covers only the
        /// command bytes. An unknown command gives just 10 01 10 02.
        /// </summary>
        private byte[] BuildCommandPacket(GenTopCommand genTopCommand, bool? bEnable)
        {
            var PacketHeader = new List<Byte>();
            var PacketBody = new List<Byte>();
            byte[] PacketCommand;

            PacketHeader.Add(0x10); // always the first character
            PacketHeader.Add(0x01); // start byte

            switch (genTopCommand)
            {
                case GenTopCommand.GetFirmWareVersion:
                    PacketCommand = BuildGetFirmWareVersionCommand();
                    break;
                case GenTopCommand.SetReaderHardwareinfo:
                    // A null bEnable counts as false, so the sensor is switched off.
                    PacketCommand = BuildSetReaderHardwareInfoCommand(bEnable.HasValue && bEnable.Value);
                    break;
                default:
                    PacketCommand = null;
                    break;
            }

            if (PacketCommand != null)
            {
                // calculate the CRC and reverser the order of the bytes
                // so it is compatible with intel processors.
                var CRC = GetCRC(PacketCommand, PacketCommand.Length);

                PacketBody.AddRange(PacketCommand);

                var buf = BitConverter.GetBytes(CRC);
                if (BitConverter.IsLittleEndian)
                {
                    PacketBody.Add(buf[1]);
                    PacketBody.Add(buf[0]);
                }
                else
                {
                    PacketBody.Add(buf[0]);
                    PacketBody.Add(buf[1]);
                }
            }
            PacketBody.Add(0x10);
            PacketBody.Add(0x02);   // command tail

            return PacketHeader.Concat(PacketBody).ToArray();
        }
        #endregion BuildCommandPacket

        #region GetCRC
        /// <summary>
        /// CRC-16 with polynomial 0x1021, starting at 0xFFFF. Each byte shifts in 16 bits, eight
        /// zeros then the byte MSB first. The extra pass at i == wlen shifts in 16 more zero bits.
        /// </summary>
        private UInt16 GetCRC(byte[] buf, int wlen)
        {
            UInt16 wCRC = 0xFFFF;
            UInt16 i, j, x, y, z;

            for (i = 0; i < wlen + 1; i++)
            {
                if (i == wlen)
                    x = 0;
                else
                {
                    x = buf[i];
                }

                for (j = 0; j < 16; ++j)
                {
                    y = (UInt16)(x & 0x8000);
                    z = 0;
                    if (y > 0)
                        z = 0x0001;

                    y = (UInt16)(wCRC & 0x8000);
                    if (y > 0)
                    {
                        wCRC <<= 1;
                        wCRC |= z;
                        x <<= 1;
                        wCRC ^= 0x1021;
                    }
                    else
                    {
                        wCRC <<= 1;
                        wCRC |= z;
                        x <<= 1;
                    }
                }
            }
            return wCRC;
        }
        #endregion GetCRC

        #region ReadToPort
        /// <summary>
        /// Data comes from GenTopSerial, which must be set. hCom is only tested for null. Returns 1
        /// if any bytes were queued and 0 otherwise, not a byte count.
        /// </summary>
        public int ReadGenTop(SerialPort hCom)
        {
            int dwReadTotal = 0;

            if (hCom != null)
            {
                // At most 999 bytes are taken per call, and the rest waits for the next call.
                int BufferSize = Math.Min(999, (int)GenTopSerial.BytesToRead);
                if (BufferSize > 0)
                {

                    // create a byte array to hold the response
                    byte[] ReceiveBuffer = new byte[BufferSize];

                    // read the buffer
                    int BytesReceived = GenTopSerial.Read(ReceiveBuffer, 0, BufferSize);

                    // parse the response
                    if (BytesReceived > 0)
                    {
                        Fragment gq = new Fragment();
                        gq.p = new byte[BytesReceived];
                        gq.Len = BytesReceived;
                        Array.Copy(ReceiveBuffer, gq.p, BytesReceived);

                        FQ.Enqueue(gq);

                        FrameGenTopX();

                        dwReadTotal = 1;
                    }
                }
            }
            return dwReadTotal;
        }


        /// <summary>
        /// Finds the last queued chunk ending in 10 02 and joins every chunk up to it. For chunks
        /// of 5, 7 and 3 bytes where only the 7-byte one ends in 10 02, 12 bytes are framed and the
        /// 3-byte chunk stays queued.
        /// </summary>
        private void FrameGenTopX()
        {
            // iterate through all records to get the lenght defined
            int i;
            int last = -1;
            int Total = 0;
            int r = 0;

            Total = 0;
            i = 0;
            r = 0;

            Fragment gq;
            foreach (var each in FQ)
            {
                gq = each;
                if (gq != null)
                {
                    i += gq.Len;
                    if (gq.Len >= 2)
                    {
                        // This check ignores escaping. FrameGenTop counts the 0x10 runs again to
                        // tell a real end from data.
                        if (gq.p[gq.Len - 1] == 0x02)
                        {
                            if (gq.p[gq.Len - 2] == 0x10)
                            {
                                last = r;
                                Total = i;
                            }
                        }
                    }
                    r += 1;
                }
            }

            if (last != -1)
            {
                // we framed it ...
                byte[] q = new byte[Total];

                r = 0;
                while (last >= 0)
                {
                    int BeforeCount = FQ.Count;
                    gq = FQ.Dequeue();
                    Array.Copy(gq.p, 0, q, r, gq.Len);

                    r += gq.Len;
                    last--;
                }
                FrameGenTop(q, Total);
            }
        }
        /// <summary>
        /// Splits the buffer at each unescaped 10 02 and parses the pieces one by one. Bytes after
        /// the last real terminator are discarded, not put back in FQ.
        /// </summary>
        private void FrameGenTop(byte[] Rec, int dwLength) // framing, so can be more than one, and partial
        {
            int repeatCount = 0;
            for (int i = 0; i < dwLength - 1; i++)
            {
                if (Rec[i] == 0x10)
                    repeatCount++;
                else
                    repeatCount = 0;

                // An odd run count means this 0x10 is not the second byte of an escaped pair. So
                // 10 10 02 is data, while 10 10 10 02 ends a frame.
                int mod2 = repeatCount % 2;

                if (Rec[i] == 0x10 && Rec[i + 1] == 0x02 && mod2 > 0)
                {
                    if (i == dwLength - 2)
                    {
                        // end of package
                        ParseGenTop(Rec, dwLength);
                        return;
                    }

                    ParseGenTop(Rec, i + 2);
                    byte[] q = new byte[Rec.Length - (i + 2)];
                    Array.Copy(Rec, i + 2, q, 0, Rec.Length - (i + 2));
                    // Recursion depth grows by one for each frame in the buffer.
                    FrameGenTop(q, dwLength - (i + 2));
                    return;  // frame process has been called recursively, so stop here.
                }
            }
        }
        #endregion ReadToPort


        #region IDisposable implemntation

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios:
        /// If disposing equals true, the method has been called directly or indirectly by a client code.
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the runtime from inside the finalizer, and you should not 
        /// reference other objects.
        /// Only unmanaged resources can be disposed.
        /// NOTE: Intended to be over-ridden by most derived class, and the over-ridden version is expected to
        /// finish with a call to this parent version of the method.
        /// </summary>
        /// <param name="disposing"></param>
        ///
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. The finalizer path leaves the port alone, because
            // SerialPort has its own finalizer.
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (this.GenTopSerial != null)
                    {
                        if (GenTopSerial.IsOpen)
                        {
                            GenTopSerial.Close();
                        }
                        GenTopSerial.Dispose();
                        // After this, ReaderExists returns false.
                        GenTopSerial = null;
                    }
                }
            }
            this._disposed = true;
        }

        #endregion
    }
}
