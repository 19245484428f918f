/*
 * Parses and builds a payload made of a four-byte header followed by character data: sequence
 * number, acknowledged sequence number, accepted character count and a status byte. Load splits a
 * received packet into these fields and keeps the raw bytes in ReceivedData. The static Create
 * methods fill the fields for outgoing messages or acknowledgements, and GetBytes writes them back
 * in the same layout. Both sequence numbers keep only four bits, so they range from 0 to 15.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    class SOLPayload
    {
        #region Private
        byte _seq_num;
        byte _ack_seq_num;
        #endregion

        #region Public
        public byte SeqNum
        {
            get { return _seq_num; }
            // Only the low four bits are kept, so setting 17 (0x11) stores 1. AckSeqNum below does
            // the same.
            set { _seq_num = (byte)(value & 0x0F); }
        }
        public byte AckSeqNum
        {
            get { return _ack_seq_num; }
            set { _ack_seq_num = (byte)(value & 0x0F); }
        }
        public byte AcceptedCharCount { get; set; }
        public byte OperationStatus { get; set; }
        public byte[] CharData { get; set; }
        public byte[] ReceivedData { get; set; }
        public bool IsAck
        {
            // A clear 0x40 bit counts as an acknowledgement. For example, status 0x48 gives IsAck
            // false and TransmitOverrun true.
            get { return (((OperationStatus & 0x40) == 0x00) ? true : false); }
        }
        public bool CharTransferAvailable
        {
            // Character transfer counts as available when bit 0x20 is clear, the inverse of the
            // two flags below, which are true when their bit is set.
            get { return (((OperationStatus & 0x20) == 0x00) ? true : false); }
        }
        public bool Deactivated
        {
            get { return (((OperationStatus & 0x10) == 0x10) ? true : false); }
        }
        public bool TransmitOverrun
        {
            get { return (((OperationStatus & 0x08) == 0x08) ? true : false); }
        }
        #endregion

        #region Constructor
        public SOLPayload()
        {
        }
        public SOLPayload(byte[] packet)
        {
            Load(packet);
        }
        #endregion


        public void Load(byte[] packet)
        {
            ReceivedData = packet;
            // ReceivedData is assigned before this check, so a rejected short packet still remains
            // in ReceivedData when the exception is thrown.
            if (packet.Length < 4)
            {
                throw new PimIpmiAnalyzeException("payload length is shorter than 4");
            }
            SeqNum = (byte)((packet[0] & 0x0f));
            AckSeqNum = (byte)((packet[1] & 0x0f));
            AcceptedCharCount = packet[2];
            OperationStatus = packet[3];
            // Everything after the header becomes character data: a 10-byte packet yields 6 bytes,
            // and a 4-byte packet yields an empty array.
            CharData = new byte[packet.Length - 4];
            Array.Copy(packet, 4, CharData, 0, packet.Length - 4);
        }

        public static SOLPayload CreateMessagePayload(byte seqnum, byte[] message)
        {
            // A data message carries only its sequence number and text, with the acknowledgement
            // fields and status set to zero.
            return CreateRequestPayload(seqnum, 0, 0, 0, message);
        }

        public static SOLPayload CreateAckPayload(byte ackseqnum, byte accepted)
        {
            // An acknowledgement carries sequence number 0 and no text, and reports how many
            // characters were accepted.
            return CreateRequestPayload(0, ackseqnum, accepted, 0, null);
        }

        public static SOLPayload CreateRequestPayload(byte seqnum, byte ackseqnum, byte accepted, byte op, byte[] message)
        {
            SOLPayload payload = new SOLPayload();
            payload.SeqNum = seqnum;
            payload.AckSeqNum = ackseqnum;
            payload.AcceptedCharCount = accepted;
            payload.OperationStatus = op;
            if (message == null)
            {
                // A null message becomes an empty array so that GetBytes can read CharData.Length.
                message = new byte[0];
            }
            payload.CharData = message;
            return payload;
        }

        /// <summary>
        /// CharData must already be set, either by Load or by a Create method; a payload made with
        /// the empty constructor has no CharData.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] result = new byte[4 + CharData.Length];
            result[0] = SeqNum;
            result[1] = AckSeqNum;
            result[2] = AcceptedCharCount;
            result[3] = OperationStatus;
            Array.Copy(CharData, 0, result, 4, CharData.Length);
            return result;
        }
    }
}
