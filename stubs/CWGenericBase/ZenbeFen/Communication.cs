// Stand-in for the iDTM communication layer: transactions as the frame's channel carries them.
using System.Collections.Generic;

namespace ZenbeFen.Communication
{
    public enum COMM_ERROR
    {
        FDT_CE_OK,
        FDT_CE_NO_RESPONSE
    }

    public enum TRANSACTION_TYPE
    {
        FDT_TT_CHECK_FOR_DEVICE
    }

    public enum BLOCK_RESULT
    {
        FDT_BR_OK,
        FDT_BR_ERROR
    }

    /// <summary>
    /// Type and result of a transaction.
    /// </summary>
    public class TransactionBlock
    {
        public TRANSACTION_TYPE Type;
        public BLOCK_RESULT BlockResult;
    }

    public abstract class BaseTransactionInfo
    {
        protected BaseTransactionInfo(string invokeId)
        {
            InvokeId = invokeId;
        }

        public readonly string InvokeId;
        public readonly TransactionBlock TBlock = new TransactionBlock();
    }

    public class TransactionQueue : Queue<BaseTransactionInfo>
    {
    }

    public interface ITransactionCallback
    {
    }

    public class BaseCommConnectInfo
    {
    }

    /// <summary>
    /// A frame's communication channel: sends a transaction and fills in the device's answer.
    /// </summary>
    public interface ICommunicationChannel
    {
        void Execute(BaseTransactionInfo transaction);
    }

    /// <summary>
    /// Converts transactions to the frame's protocol XML; names the protocol.
    /// </summary>
    public class BaseCommXMLConverter
    {
        public virtual string SDKProtocolName
        {
            get { return "FDT"; }
        }
    }
}

namespace ZenbeFen.Communication.Hart
{
    using DeviceDriverAccess;

    /// <summary>
    /// A HART command and the device's answer to it.
    /// </summary>
    public class HARTTransactionInfo : BaseTransactionInfo
    {
        public HARTTransactionInfo(string invokeId, object communicationReference, int command) : base(invokeId)
        {
            CommunicationReference = communicationReference;
            Command = command;
        }

        public readonly object CommunicationReference;
        public readonly int Command;
        public int CommandResponse;
        public COMM_ERROR CommError;
        public byte[] DataResponse;
    }

    public class CWHartBusInformation
    {
    }

    public class CWHartCommXmlConverter : BaseCommXMLConverter
    {
        public override string SDKProtocolName
        {
            get { return "HART"; }
        }
    }

    /// <summary>
    /// Imports and exports a HART DTM's data set.
    /// </summary>
    public class DtmImportExportManagerHart
    {
        public DtmImportExportManagerHart(object dtm)
        {
            Dtm = dtm;
        }

        public readonly object Dtm;
    }

    /// <summary>
    /// A HART channel to the simulated device. It answers command 0 from the device's identity,
    /// laid out as the device's HART revision lays it out; the channel of a device file that cannot
    /// be read gets no response.
    /// </summary>
    public class HartChannel : ICommunicationChannel
    {
        /// <summary>
        /// HART response code: command not implemented.
        /// </summary>
        private const int _CommandNotImplemented = 64;

        public HartChannel(string deviceFile)
        {
            _DeviceFile = deviceFile;
        }

        public void Execute(BaseTransactionInfo transaction)
        {
            HARTTransactionInfo hart = (HARTTransactionInfo)transaction;
            SimulatedDevice device;
            try
            {
                device = SimulatedDevice.Load(_DeviceFile);
            }
            catch (System.Exception)
            {
                hart.CommError = COMM_ERROR.FDT_CE_NO_RESPONSE;
                return;
            }

            hart.CommError = COMM_ERROR.FDT_CE_OK;
            hart.CommandResponse = hart.Command == 0 ? 0 : _CommandNotImplemented;
            hart.DataResponse = hart.Command == 0 ? Command0(device) : null;
        }

        /// <summary>
        /// Command 0, Read Unique Identifier: 12 bytes up to HART 5, 17 for HART 6 and 22 from
        /// HART 7 on, where the 16-bit expanded device type takes bytes 1 and 2 and the manufacturer
        /// id moves to bytes 17 and 18.
        /// </summary>
        private static byte[] Command0(SimulatedDevice device)
        {
            int hartRevision = device.HartRevision;
            byte[] data = new byte[hartRevision >= 7 ? 22 : hartRevision == 6 ? 17 : 12];
            data[0] = 254;
            if (hartRevision >= 7)
            {
                data[1] = (byte)(device.DeviceType >> 8);
                data[2] = (byte)device.DeviceType;
                data[17] = (byte)(device.ManufacturerId >> 8);
                data[18] = (byte)device.ManufacturerId;
            }
            else
            {
                data[1] = (byte)device.ManufacturerId;
                data[2] = (byte)device.DeviceType;
            }
            data[3] = 5;
            data[4] = (byte)hartRevision;
            data[5] = (byte)device.DeviceRevision;
            data[6] = (byte)device.DDRevision;
            return data;
        }

        private readonly string _DeviceFile;
    }
}
