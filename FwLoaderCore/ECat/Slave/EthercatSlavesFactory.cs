/*
 * Builds slave objects that drive one EtherCAT slave through a communicator and an EEPROM
 * interface, both created from the same master and slave number. Each slave reads and writes ESC
 * registers directly, requests and polls AL states, and reads or rewrites the first 32 EEPROM
 * bytes plus a second copy of the serial number. All mailbox traffic goes through one reused
 * Mailbox object. InitMailboxSm resizes it and programs both sync managers. Every SDO or FoE
 * exchange then writes a request to the write area at 4096 and reads the reply back into that same
 * object. SDOs travel as plain CoE frames or, for a slot, wrapped in VoE/MDP headers; file writes
 * use FoE write and numbered data requests.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FwLoaderCore.ECat.Slave.EEPROM;
using FwLoaderCore.ECat.Slave.Mailbox;
using FwLoaderCore.ECat.Slave.Mailbox.FoE;
using FwLoaderCore.ECat.Slave.Mailbox.VoE;
using FwLoaderCore.ECat.Slave.Mailbox.VoE.MDP;
using FwLoaderCore.RalsatoBus;

namespace FwLoaderCore.ECat.Slave
{
    public class EthercatSlavesFactory : IEthercatSlavesFactory
    {
        #region FIELDS 

        /// <summary>
        /// Turns a master plus slave number into the register-level communicator that the slave and
        /// its EEPROM interface both use.
        /// </summary>
        private readonly ICommunicatorsFactory _commsFactory;
        /// <summary>
        /// Builds the EEPROM interface on top of the communicator that Create has just made, so
        /// both objects talk to the same slave.
        /// </summary>
        private readonly IEepromInterfacesFactory _eepromsFactory;

        #endregion

        #region PUBLIC METHODS 

        public EthercatSlavesFactory(ICommunicatorsFactory commsFactory, IEepromInterfacesFactory eepromsFactory)
        {
            _commsFactory = commsFactory ?? throw new ArgumentNullException("commsFactory");
            _eepromsFactory = eepromsFactory ?? throw new ArgumentNullException("eepromsFactory");
        }

        /// <summary>
        /// Each call makes a new communicator and EEPROM interface, so two calls with the same
        /// number give two slave objects that keep separate mailbox state and counters.
        /// </summary>
        public IEthercatSlave Create(IEthercatMaster master, ushort num)
        {
            if (master == null)
                throw new ArgumentNullException("master");

            var communicator = _commsFactory.Create(master, num);
            return new EthercatSlave(communicator, _eepromsFactory.Create(communicator));
        }

        #endregion

        #region SUB CLASSES 

        /// <summary>
        /// Holds the only mailbox buffer and counter for one slave, so its mailbox exchanges must
        /// not overlap: each one sends, then reads the reply into the same buffer.
        /// </summary>
        private class EthercatSlave : IEthercatSlave
        {
            #region CONST 

            /// <summary>
            /// Mirrors _parseSdoPacket and _parseSdoMdpPacket, so _readSdo and _writeSdo can unwrap
            /// either a plain CoE reply or a VoE/MDP-wrapped reply with one body.
            /// </summary>
            private delegate bool SdoParseDelegate(byte[] data, out SdoHeader sdoData);

            /// <summary>
            /// Both EEPROM addresses are word addresses passed to _readEeprom/_writeEeprom. Word 14
            /// is byte 28, which is where _parseEepromData reads the serial number in the 32-byte
            /// header.
            /// </summary>
            private const ushort REDUNDANCY_SERIAL_NUM_ADR = 1000;
            private const ushort SERIAL_NUM_ADR = 14;
            /// <summary>
            /// MB_SIZE serves normal operation and MB_BOOT_SIZE is used when InitMailboxSm is
            /// called with setBootState. MB_ADR_OFFSET is the register address of the write
            /// mailbox, and the read mailbox follows right after it.
            /// </summary>
            private const ushort MB_SIZE = 128;
            private const ushort MB_BOOT_SIZE = 980;
            private const ushort MB_ADR_OFFSET = 4096;

            #region MB 

            private const int MB_TYPE_COE = 3;
            private const int MB_TYPE_FOE = 4;
            private const int MB_TYPE_VOE = 15;

            #endregion

            #region COE

            private const byte COE_SERVICE_SDO_REQUEST = 0x20;
            private const byte COE_SERVICE_SDO_RESPONSE = 0x30;

            private const byte SDO_REQ_COMMAND_UPLOAD = 0x40;
            private const byte SDO_RESP_COMMAND_UPLOAD = 0x40;

            private const byte SDO_REQ_COMMAND_DOWNLOAD = 0x23;
            private const byte SDO_RESP_COMMAND_DOWNLOAD = 0x60;

            #endregion

            #region FOE

            private const byte FOE_OPCODE_WRITE_REQ = 0x02;
            private const byte FOE_OPCODE_DATA_REQ = 0x03;
            private const byte FOE_OPCODE_ACK_REQ = 0x04;
            private const byte FOE_OPCODE_ERR_REQ = 0x05;
            private const byte FOE_OPCODE_BUSY_REQ = 0x06;

            /// <summary>
            /// Only _getFoEErrorDescription reads these codes, to turn the code in an FoE error
            /// reply into text for the exception message.
            /// </summary>
            private const uint FOE_ERR_OK = 0x0000;
            private const uint FOE_ERR_NOT_DEFINED = 0x8000;
            private const uint FOE_ERR_NOT_FOUND = 0x8001;
            private const uint FOE_ERR_ACCESS_DENIED = 0x8002;
            private const uint FOE_ERR_DISK_FULL = 0x8003;
            private const uint FOE_ERR_ILLEGAL = 0x8004;
            private const uint FOE_ERR_PACKET_NUM_WRONG = 0x8005;
            private const uint FOE_ERR_ALREADY_EXIST = 0x8006;
            private const uint FOE_ERR_NO_USER = 0x8007;
            private const uint FOE_ERR_BOOTSTRAP_ONLY = 0x8008;
            private const uint FOE_ERR_NOT_BOOTSTRAP = 0x8009;
            private const uint FOE_ERR_NO_RIGHTS = 0x800A;
            private const uint FOE_ERR_PROGRAM_ERROR = 0x800B;

            #endregion

            #region OTHERS

            private const byte ENABLE_PDI_INTERRUPT = 0x20;

            private const int SDO_TIMEOUT = 2000; //[ms]
            private const int FOE_TIMEOUT = 20000; //[ms]
            private const int BUSY_TIMEOUT = 10000; //[ms]

            #endregion

            #endregion

            #region FIELDS 

            private readonly IEthercatSlaveCommunicator _communicator;
            private readonly IEepromInterface _eeprom;
            /// <summary>
            /// Replaced by InitMailboxSm and reused by every send and receive. The IMailbox
            /// returned by _readMailbox is this same object, so its data is overwritten by the next
            /// _sendMailbox.
            /// </summary>
            private IMailbox _mailbox;
            /// <summary>
            /// Stamped into each outgoing mailbox header and cycled 1..7; after 7 it wraps to 1, so
            /// 0 is never sent.
            /// </summary>
            private byte _mbCounter = 0x01;
            #endregion

            #region PROPERTY

            /// <summary>
            /// Station address taken from the communicator.
            /// </summary>
            public ushort Addr { get { return _communicator.Adp; } }

            #endregion

            #region PUBLIC METHODS 

            public EthercatSlave(IEthercatSlaveCommunicator communicator, IEepromInterface eeprom)
            {
                _communicator = communicator ?? throw new ArgumentNullException("communicator");
                _eeprom = eeprom ?? throw new ArgumentNullException("eeprom");
                _mailbox = new Mailbox.Mailbox(MB_SIZE);
            }

            #region ESC METHODS

            public State GetState()
            {
                byte result;
                // A failed register read yields State.Unknown. On success, the raw AL status byte
                // is cast to State, so a byte with no matching enum member still comes through as
                // a number.
                return _communicator.Read(EthercatConst.AL_STATUS, out result) ? (State) result : State.Unknown;
            }

            public bool SetState(State state, int timeout)
            {
                // Short-circuit means the poll only runs if the AL control write succeeded; a
                // failed write returns false at once.
                return _communicator.Write(EthercatConst.AL_CONTROL, (byte) state) && _waitState(state, timeout);
            }

            /// <summary>
            /// Busy-polls GetState with no pause until it matches or the time runs out. The
            /// do-while checks at least once, so a timeout of 0 still succeeds if the state already
            /// matches.
            /// </summary>
            private bool _waitState(State state, int timeout)
            {
                var start = DateTime.UtcNow;
                do
                {
                    if (GetState() == state)
                        return true;
                } while ((DateTime.UtcNow - start).TotalMilliseconds < timeout);

                return false;
            }

            #endregion

            #region EEPROM 

            /// <summary>
            /// Only wraps the values in a new EepromData; nothing is read from or written to the
            /// device.
            /// </summary>
            public IEepromData GetEepromData(byte[] pdiMode, uint vendorId, uint productId, uint revision, uint serialNum)
            {
                return new EepromData(pdiMode, vendorId, productId, revision, serialNum);
            }

            public IEepromData ParseEepromData(byte[] rawData)
            {
                // The 32-byte minimum matches the layout _parseEepromData reads: 16 mode bytes
                // plus four 4-byte values ending at byte 32.
                if ((rawData == null) || (rawData.Length < 32))
                    throw new InvalidEnumArgumentException("rawData");

                byte[] mode;
                uint vid, pid, rev, serNum;
                _parseEepromData(rawData, out mode, out vid, out pid, out rev, out serNum);
                return new EepromData(mode, vid, pid, rev, serNum);
            }

            public IEepromData ReadEeprom()
            {
                // Reads words 0..15, i.e. the same 32-byte layout that ParseEepromData accepts.
                var buff = _readEeprom(0x00, 32);
                byte[] mode;
                uint vid, pid, rev;
                uint serNum;
                _parseEepromData(buff, out mode, out vid, out pid, out rev, out serNum);

                // A zero serial in the header falls back to the copy at word 1000 that
                // WriteSerialNumber also writes. A blank copy, read as 0xFFFFFFFF, is then turned
                // into 0, so both "not set" cases report 0.
                if (serNum == 0)
                {
                    serNum = BitConverter.ToUInt32(_readEeprom(REDUNDANCY_SERIAL_NUM_ADR, 4), 0);
                    if (serNum == 0xFFFFFFFF)
                        serNum = 0; // use zero serNum instead of 2^32-1 in services
                }
                
                return GetEepromData(mode, vid, pid, rev, serNum);
            }

            /// <summary>
            /// Layout: bytes 0-15 are the mode, then vendor at 16, product at 20, revision at 24
            /// and serial at 28. BitConverter decodes them in the machine's byte order.
            /// </summary>
            private void _parseEepromData(byte[] rawData, out byte[] mode, out uint vid, out uint pid, out uint rev, out uint serNum)
            {
                mode = rawData.Take(16).ToArray();
                vid = BitConverter.ToUInt32(rawData, 16);
                pid = BitConverter.ToUInt32(rawData, 16 + sizeof (uint));
                rev = BitConverter.ToUInt32(rawData, 16 + 2 * sizeof (uint));
                serNum = BitConverter.ToUInt32(rawData, 16 + 3 * sizeof (uint));
            }

            public void WritePdiMode(IEepromData data)
            {
                if (data == null)
                    throw new ArgumentNullException("data");

                // Writes only the PdiMode bytes from word 0 onward; the identity and serial words
                // are left as they are.
                _writeEeprom(0x00, data.PdiMode);
                _eeprom.Reload(); // re-bootstrap ESC EEPROM
            }

            public void WriteEeprom(IEepromData data)
            {
                if (data == null)
                    throw new ArgumentNullException("data");

                // Writes the whole RawData buffer from word 0. An odd final byte is dropped,
                // because _writeEeprom only writes whole words.
                _writeEeprom(0x00, data.RawData);
                _eeprom.Reload(); // re-bootstrap ESC EEPROM
            }

            /// <summary>
            /// Writes 4 bytes, i.e. 2 words, to each copy: words 14-15 in the header and words
            /// 1000-1001. No Reload follows here, unlike the other write methods.
            /// </summary>
            public void WriteSerialNumber(uint serNum)
            {
                _writeEeprom(SERIAL_NUM_ADR, BitConverter.GetBytes(serNum));
                _writeEeprom(REDUNDANCY_SERIAL_NUM_ADR, BitConverter.GetBytes(serNum));
            }

            /// <summary>
            /// Reads byteCount/2 words one by one, starting at wordAdr. Each word fills two bytes,
            /// taken from the first two bytes of BitConverter's encoding of the value read.
            /// Example: byteCount 32 gives 16 reads into result[0..31]. For an odd count, the last
            /// byte stays 0.
            /// </summary>
            private byte[] _readEeprom(uint wordAdr, uint byteCount)
            {
                var result = new byte[byteCount];
                for (uint i = 0; i < result.Length / 2; i++)
                {
                    var curAdr = i + wordAdr;
                    Array.Copy(BitConverter.GetBytes(_eeprom.Read(curAdr)), 0, result, i * 2, 2);
                }

                return result;
            }

            /// <summary>
            /// Writes value.Length/2 words, each built from two consecutive bytes in machine byte
            /// order. Example: a 4-byte serial at word 14 writes words 14 and 15.
            /// </summary>
            private void _writeEeprom(uint wordAdr, byte[] value)
            {
                for (uint i = 0; i < value.Length / 2; i++)
                {
                    var curAdr = i + wordAdr;
                    _eeprom.Write(curAdr, BitConverter.ToUInt16(value, (int)i * 2));
                }
            }

            #endregion

            #region RESET

            public bool ResetModule()
            {
                // Writes 1 to object 0x2000 sub 0 over CoE; the submodule variant sends the same
                // write through the slot's VoE/MDP path.
                return WriteSdo(0x2000, 0, 1);
            }

            public bool ResetSubModule(byte slot)
            {
                return WriteSdoSubModule(slot, 0x2000, 0, 1);
            }

            #endregion

            #region Read / Write registers

            public bool Read(ushort regAddr, out byte res)
            {
                return _communicator.Read(regAddr, out res);
            }

            private bool _read(ushort regAddr, ushort len, out byte[] res)
            {
                return _communicator.Read(regAddr, len, out res);
            }

            public bool Write(ushort regAddr, params byte[] data)
            {
                return _communicator.Write(regAddr, data);
            }

            private bool _writeTimeout(ushort adr, params byte[] data)
            {
                // Wraps the register write in ThreadService.InvokeTimeout with the SDO timeout;
                // the result is whatever that helper returns.
                return ThreadService.InvokeTimeout(() => Write(adr, data), SDO_TIMEOUT);
            }

            private bool _readTimeout(ushort adr, ushort len, int timeoutMs, out byte[] response)
            {
                // A lambda cannot capture an out parameter, so the read lands in a local that is
                // copied out after InvokeTimeout returns.
                byte[] localResponse = null;
                var status = ThreadService.InvokeTimeout(() => _read(adr, len, out localResponse), timeoutMs);
                response = localResponse;
                return status;
            }

            #endregion

            #region MAILBOX GENERAL

            public bool InitMailboxSm(bool setBootState)
            {
                // Example: boot mode puts the write area at 4096 and the read area at
                // 4096+980=5076. Normal mode uses 4096 and 4224. The new Mailbox object gets the
                // same size, so _readMailbox reads where the device answers.
                var mailboxSize = setBootState ? MB_BOOT_SIZE : MB_SIZE;
                _mailbox = new Mailbox.Mailbox(mailboxSize);
                var smWrite = new SyncManager(MB_ADR_OFFSET, mailboxSize, 0x26, 0x00, 1);
                var smRead = new SyncManager((ushort) (MB_ADR_OFFSET + mailboxSize), mailboxSize, 0x22, 0x00, 1);
                // Both SyncManager structs are serialized back to back and written in one go
                // starting at 0x0800, write mailbox first and then read mailbox.
                return _writeTimeout(0x0800, StructService.StructToBytes(smWrite).Concat(StructService.StructToBytes(smRead)).ToArray());
            }

            public bool ClearMailboxSm()
            {
                // Zeroes the same span that InitMailboxSm fills, i.e. two SyncManager structs from
                // 0x0800.
                return _writeTimeout(0x0800, Enumerable.Repeat((byte)0, Marshal.SizeOf<SyncManager>() * 2).ToArray());
            }

            #endregion

            #region FOE

            public bool WriteFile(string name, byte[] data, uint password, BurnProgressDelegate progressDelegate)
            {
                if (data == null)
                    throw new ArgumentNullException("data");

                // The data phase starts only after the write request was sent and answered. A
                // false result means a send or read failed; protocol errors are thrown by
                // _processReq.
                return _processWriteReqFoE(name, password) && _processDataReqFoE(data, progressDelegate);
            }

            private bool _processWriteReqFoE(string name, uint password)
            {
                //make req
                var req = StructService.StructToBytes(new FoEHeader(FOE_OPCODE_WRITE_REQ))
                    .Concat(StructService.StructToBytes(new FoEWriteReqHeader(password)))
                    .Concat(Encoding.ASCII.GetBytes(name))
                    .ToArray();

                if (!_sendMailbox(MB_TYPE_FOE, req))
                    return false;

                IMailbox mb;
                if (!_readMailbox(FOE_TIMEOUT, out mb))
                    return false;

                bool isBusy;
                // Packet number 0 is expected for the write request's acknowledgement; an error
                // reply or unknown opcode throws, and a busy reply still lets the method return
                // true.
                _processReq(mb, "WriteRequestResponse", 0, out isBusy);
                return true;
            }

            private bool _processDataReqFoE(byte[] data, BurnProgressDelegate progressDelegate)
            {
                var fileLen = data.Length;
                var curFilePos = 0;
                var curPartNum = 1;
                bool isLastPart = false;

                var lastAccessTime = DateTime.Now;

                do
                {
                    var restFileLen = fileLen - curFilePos;
                    // Each data frame carries as much file data as fits in the mailbox after both
                    // FoE headers, so a larger mailbox (boot size) means fewer parts.
                    var headerLen = Marshal.SizeOf<FoEHeader>() + Marshal.SizeOf<FoEDataReqHeader>();
                    var frameLen = _mailbox.MaxDataLength - headerLen;
                    int partFileLength;
                    // Strictly less than: with frameLen 100 and a 200-byte file, the parts are
                    // 100, 100 and then an empty last part. An empty file sends a single empty
                    // part.
                    if (restFileLen < frameLen)
                    {
                        isLastPart = true;
                        partFileLength = restFileLen;
                    }
                    else
                    {
                        partFileLength = frameLen;
                    }
                    
                    var req = StructService.StructToBytes(new FoEHeader(FOE_OPCODE_DATA_REQ))
                        .Concat(StructService.StructToBytes(new FoEDataReqHeader(curPartNum))
                        .Concat(data.Skip(curFilePos).Take(partFileLength)))
                        .ToArray();
                    
                    if(!_sendMailbox(MB_TYPE_FOE, req))
                        return false;

                    IMailbox mb;
                    if (!_readMailbox(FOE_TIMEOUT, out mb))
                        return false;
                    bool isBusy;
                    _processReq(mb, "DataRequestResponse", curPartNum, out isBusy);

                    // On busy, the position and part number stay the same, so the next loop
                    // resends the same part. Only a successful acknowledgement moves forward and
                    // resets the busy timer.
                    if (!isBusy)
                    {
                        curFilePos += partFileLength;
                        curPartNum++;
                        lastAccessTime = DateTime.Now;

                        progressDelegate?.Invoke(fileLen, curFilePos);
                    }
                    else
                    {
                        // The busy deadline is measured from the last acknowledged part or from
                        // the start, so steady progress never trips it; 10 s of busy replies in a
                        // row throws.
                        if ((DateTime.Now - lastAccessTime) > TimeSpan.FromMilliseconds(BUSY_TIMEOUT))
                        {
                            throw new Exception(string.Format("DataRequestResponse: busy timeout {0} ms", BUSY_TIMEOUT));
                        }
                    }
                } while (!isLastPart);

                return true;
            }

            /// <summary>
            /// Dispatches on the reply opcode: an acknowledgement is checked against filePart, an
            /// error reply always throws, and busy sets isBusy for the caller's retry. Any other
            /// opcode throws.
            /// </summary>
            private void _processReq(IMailbox mb, string cmdName, int filePart, out bool isBusy)
            {
                isBusy = false;

                if (mb.Length < Marshal.SizeOf<FoEHeader>())
                    throw new Exception("DataRequestResponse: Wrong answer length ( < FoEHeader)");

                var foeHeader = StructService.ReadStructFromBytes<FoEHeader>(mb.Data.Take(Marshal.SizeOf<FoEHeader>()).ToArray());

                switch (foeHeader.OpCode)
                {
                    case FOE_OPCODE_ACK_REQ:
                        _processAckReq(mb, cmdName, filePart);
                        return;
                    case FOE_OPCODE_ERR_REQ:
                        _processErrReq(mb, cmdName);
                        return;
                    case FOE_OPCODE_BUSY_REQ:
                        _processBusyReq(mb, cmdName);
                        isBusy = true;
                        return;
                    default:
                        throw new Exception(cmdName + ": Wrong answer opcode\'");
                }
            }

            private void _processAckReq(IMailbox mb, string cmdName, int filePart)
            {
                // The acknowledgement must be exactly FoE header plus ack header in size, while
                // busy and error replies only need a minimum length.
                if (mb.Length != Marshal.SizeOf<FoEHeader>() + Marshal.SizeOf<FoEAckReqHeader>())
                    throw new Exception(cmdName + ": Wrong answer length for FOE_OPCODE_ACK_REQ");

                var req = StructService.ReadStructFromBytes<FoEAckReqHeader>(mb.Data.Skip(Marshal.SizeOf<FoEHeader>()).Take(Marshal.SizeOf<FoEAckReqHeader>()).ToArray());

                if(req.PacketNum != filePart)
                    throw new Exception(string.Format("{0}: Ack wrong packet number, expected {1}", cmdName, filePart));
            }

            private static void _processBusyReq(IMailbox mb, string cmdName)
            {
                if (mb.Length < Marshal.SizeOf<FoEHeader>() + Marshal.SizeOf<FoEBusyReqHeader>())
                    throw new Exception(cmdName + ": Wrong answer length for FoEBusyReqHeader");
            }

            /// <summary>
            /// Never returns normally: it either throws for a short reply or throws with the
            /// device's error code and its text.
            /// </summary>
            private void _processErrReq(IMailbox mb, string cmdName)
            {
                if (mb.Length < Marshal.SizeOf<FoEHeader>() + Marshal.SizeOf<FoEErrReqHeader>())
                    throw new Exception(cmdName + ": Wrong answer length for FoEErrReqHeader");

                var req = StructService.ReadStructFromBytes<FoEErrReqHeader>(mb.Data.Skip(Marshal.SizeOf<FoEHeader>()).Take(Marshal.SizeOf<FoEErrReqHeader>()).ToArray());

                throw new Exception(string.Format("{0}: Answer with error: ({1}) {2}", cmdName, req.ErrorCode, _getFoEErrorDescription(req.ErrorCode)));
            }

            #endregion

            #region SDO Methods COE

            public bool ReadSdo(ushort index, byte subIndex, out uint value)
            {
                return _readSdo(MB_TYPE_COE, _buildReadSdoPacket(index, subIndex), _parseSdoPacket, out value);
            }

            public bool ReadSdoSubModule(byte slot, ushort index, byte subIndex, out uint value)
            {
                return _readSdo(MB_TYPE_VOE, _buildReadSdoMdpPacket(slot, index, subIndex), _parseSdoMdpPacket, out value);
            }

            /// <summary>
            /// Sends the built frame, waits up to SDO_TIMEOUT for a reply, and unwraps it with
            /// parseFunc. Only the first mb.Length bytes of the mailbox data are parsed.
            /// </summary>
            private bool _readSdo(byte mbType, byte[] mbData, SdoParseDelegate parseFunc, out uint value)
            {
                value = 0;
                if (!_sendMailbox(mbType, mbData))
                    return false;

                IMailbox mb;
                if (!_readMailbox(SDO_TIMEOUT, out mb))
                    return false;

                SdoHeader sdoRes;
                if (parseFunc(mb.Data.Take(mb.Length).ToArray(), out sdoRes))
                {
                    // A parsed reply needs every bit of 0x40 set in its command byte, or the read
                    // returns false.
                    if ((sdoRes.Command & SDO_RESP_COMMAND_UPLOAD) != SDO_RESP_COMMAND_UPLOAD)
                        return false;
                }

                value = sdoRes.Value;
                return true;
            }

            public bool WriteSdo(ushort index, byte subIndex, uint value)
            {
                return _writeSdo(MB_TYPE_COE, _buildWriteSdoPacket(index, subIndex, value), _parseSdoPacket);
            }

            public bool WriteSdoSubModule(byte slot, ushort index, byte subIndex, uint value)
            {
                return _writeSdo(MB_TYPE_VOE, _buildWriteSdoMdpPacket(slot, index, subIndex, value), _parseSdoMdpPacket);
            }

            /// <summary>
            /// Same send/read/parse sequence as _readSdo, but a parsed reply is checked against the
            /// download response bits 0x60 and no value is returned.
            /// </summary>
            private bool _writeSdo(byte mbType, byte[] mbData, SdoParseDelegate parseFunc)
            {
                if (!_sendMailbox(mbType, mbData))
                    return false;

                IMailbox mb;
                if (!_readMailbox(SDO_TIMEOUT, out mb))
                    return false;

                SdoHeader sdoRes;
                if (parseFunc(mb.Data.Take(mb.Length).ToArray(), out sdoRes))
                {
                    if ((sdoRes.Command & SDO_RESP_COMMAND_DOWNLOAD) != SDO_RESP_COMMAND_DOWNLOAD)
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Plain CoE request: a CoE header with the SDO request service followed by the SDO
            /// header that carries command, index, subindex and value. Upload requests pass 0 as
            /// the value.
            /// </summary>
            private byte[] _buildSdoPacket(byte command, ushort index, byte subIndex, uint value)
            {
                var coeHeader = new CoEHeader(0x00, COE_SERVICE_SDO_REQUEST);
                var sdoHeader = new SdoHeader(command, index, subIndex, value);

                return StructService.StructToBytes(coeHeader).Concat(StructService.StructToBytes(sdoHeader)).ToArray();
            }

            private byte[] _buildReadSdoPacket(ushort index, byte subIndex)
            {
                return _buildSdoPacket(SDO_REQ_COMMAND_UPLOAD, index, subIndex, 0);
            }

            private byte[] _buildWriteSdoPacket(ushort index, byte subIndex, uint value)
            {
                return _buildSdoPacket(SDO_REQ_COMMAND_DOWNLOAD, index, subIndex, value);
            }

            /// <summary>
            /// Nests the SDO inside three headers: VoE header, VoE frame header, MDP header, then
            /// the CoE MDP header carrying the slot, then the SDO header. The frame length covers
            /// the MDP header plus everything after it, while the MDP length covers only what
            /// follows the MDP header.
            /// </summary>
            private byte[] _buildSdoMdpPacket(byte slot, byte command, ushort index, byte subIndex, uint value)
            {
                var mdpCoEHeader = new CoEMdpHeader(0x00, slot);
                var sdoHeader = new SdoHeader(command, index, subIndex, value);
                var sdoPacket = StructService.StructToBytes(mdpCoEHeader).Concat(StructService.StructToBytes(sdoHeader)).ToArray();
                var voeHeader = new VoEHeader(1);
                var voeFrameHeader = new VoEFrameHeader(7, 0, (ushort)(sdoPacket.Length + Marshal.SizeOf<MdpHeader>()));
                var mdpHeader = new MdpHeader(0x0000, 0x0000, (ushort)sdoPacket.Length);
                return StructService.StructToBytes(voeHeader).Concat(StructService.StructToBytes(voeFrameHeader)).Concat(StructService.StructToBytes(mdpHeader).Concat(sdoPacket)).ToArray();
            }

            private byte[] _buildReadSdoMdpPacket(byte slot, ushort index, byte subIndex)
            {
                return _buildSdoMdpPacket(slot, SDO_REQ_COMMAND_UPLOAD, index, subIndex, 0);
            }

            private byte[] _buildWriteSdoMdpPacket(byte slot, ushort index, byte subIndex, uint value)
            {
                return _buildSdoMdpPacket(slot, SDO_REQ_COMMAND_DOWNLOAD, index, subIndex, value);
            }

            /// <summary>
            /// Accepts only a reply whose size is exactly CoE header plus SDO header and whose
            /// service is the SDO response; anything else returns false with a default SdoHeader.
            /// </summary>
            private bool _parseSdoPacket(byte[] data, out SdoHeader sdoData)
            {
                sdoData = new SdoHeader();

                if (data.Length != Marshal.SizeOf(typeof(CoEHeader)) + Marshal.SizeOf(typeof(SdoHeader)))
                    return false;

                var coeHeader = StructService.ReadStructFromBytes<CoEHeader>(data.Take(Marshal.SizeOf(typeof(CoEHeader))).ToArray());

                if (coeHeader.Service != COE_SERVICE_SDO_RESPONSE)
                    return false;

                sdoData = StructService.ReadStructFromBytes<SdoHeader>(data.Skip(Marshal.SizeOf(typeof(CoEHeader))).Take(Marshal.SizeOf(typeof(SdoHeader))).ToArray());

                return true;
            }

            /// <summary>
            /// Requires the exact size of the four wrapper headers plus the SDO header, then takes
            /// the SDO header from the offset after the wrappers. The service field is not checked
            /// on this path.
            /// </summary>
            private bool _parseSdoMdpPacket(byte[] data, out SdoHeader sdoData)
            {
                sdoData = new SdoHeader();

                if (data.Length != Marshal.SizeOf(typeof(VoEHeader)) + Marshal.SizeOf(typeof(VoEFrameHeader)) + Marshal.SizeOf(typeof(CoEMdpHeader)) + Marshal.SizeOf(typeof(MdpHeader)) + Marshal.SizeOf(typeof(SdoHeader)))
                    return false;

                sdoData = StructService.ReadStructFromBytes<SdoHeader>(data.Skip(Marshal.SizeOf(typeof(VoEHeader)) + Marshal.SizeOf(typeof(VoEFrameHeader)) + Marshal.SizeOf(typeof(CoEMdpHeader)) + Marshal.SizeOf(typeof(MdpHeader))).Take(Marshal.SizeOf(typeof(SdoHeader))).ToArray());

                return true;
            }

            #endregion

            #region MAILBOX METHODS 

            /// <summary>
            /// Clears and refills the shared mailbox, stamps it with the current counter and then
            /// advances the counter. The counter therefore moves on even if the following write
            /// fails.
            /// </summary>
            private bool _sendMailbox(byte mbType, byte[] data)
            {
                _mailbox.ClearData();
                _mailbox.Address = 0;
                _mailbox.Priority = 0;
                _mailbox.MbType = mbType;
                _mailbox.MbCnt = _mbCounter;
                _mailbox.AddData(data);
                _mbCounter++;
                if (_mbCounter > 7)
                    _mbCounter = 1;

                return _writeTimeout(MB_ADR_OFFSET, _mailbox.GetBytes());
            }

            private bool _readMailbox(int readTimeoutMs, out IMailbox mb)
            {
                byte[] recBuf;
                // Reads BufSize bytes from right after the write area. The reply counts only if
                // both the timed read succeeds and FillFromBuf accepts the buffer.
                if (_readTimeout((ushort)(MB_ADR_OFFSET + _mailbox.BufSize), _mailbox.BufSize, readTimeoutMs, out recBuf) && _mailbox.FillFromBuf(recBuf))
                {
                    mb = _mailbox;
                    return true;
                }

                mb = null;
                return false;
            }

            /// <summary>
            /// Turns an FoE error code into text for exception messages; codes not listed give
            /// "unknown".
            /// </summary>
            private string _getFoEErrorDescription(uint errCode)
            {
                switch (errCode)
                {
                    case FOE_ERR_OK: return "Ok";
                    case FOE_ERR_NOT_DEFINED: return "Not defined";
                    case FOE_ERR_NOT_FOUND: return "Not found";
                    case FOE_ERR_ACCESS_DENIED: return "Access denied";
                    case FOE_ERR_DISK_FULL: return "Disk full";
                    case FOE_ERR_ILLEGAL: return "Illegal";
                    case FOE_ERR_PACKET_NUM_WRONG: return "Packet number wrong";
                    case FOE_ERR_ALREADY_EXIST: return "Already exist";
                    case FOE_ERR_NO_USER: return "No user";
                    case FOE_ERR_BOOTSTRAP_ONLY: return "Bootstarp only";
                    case FOE_ERR_NOT_BOOTSTRAP: return "Not Bootstrap";
                    case FOE_ERR_NO_RIGHTS: return "No rights";
                    case FOE_ERR_PROGRAM_ERROR: return "Program Error";
                    default: return "unknown";
                }
            }
            #endregion

            #endregion
        }
        #endregion
    }
}
