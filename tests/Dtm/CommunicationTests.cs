/*
 * Drives a DTM's communication module as a frame would. Validate builds a fresh DTM, takes its
 * single validation transaction and runs it against a device file through a HART channel. It can
 * alter the answer before returning the block result the DTM assigns, and the DTM's error messages
 * are collected in _Messages. The transfer tests start from a connected DTM and request upload or
 * download transactions. They then wait on an event that the finished or cancelled handlers set,
 * because transfers end in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CWGenericBase;
using DDFDTFrameWork;
using DeviceDriverAccess;
using Types;
using Xunit;
using ZenbeFen.Communication;
using ZenbeFen.Communication.Hart;

namespace HartDtm.Tests.Dtm
{
    /// <summary>
    /// DDFDTFrameWorkComm as the frame drives it once a DTM is licensed: the validation of the
    /// device's command 0 answer, upload, download and cancel.
    /// </summary>
    public class CommunicationTests
    {
        /// <summary>
        /// Collects error messages from every DTM the test creates, in order. xUnit builds a new
        /// instance for each test, so the list starts empty every time.
        /// </summary>
        private readonly List<string> _Messages = new List<string>();

        /// <summary>
        /// Sends the DTM's validation transaction over a channel to the given device file, lets the
        /// answer be changed, and hands it back to the DTM.
        /// </summary>
        private BLOCK_RESULT Validate(string deviceFile, Action<HARTTransactionInfo> change = null)
        {
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            dtm.Events.ErrorMessage += _Messages.Add;
            TransactionQueue queue = new TransactionQueue();
            ITransactionCallback callback = null;

            // The queue must hold exactly one transaction, the command 0 request, or Single
            // throws.
            Assert.True(dtm.CommModule.GetValidationTransactions(ref queue, ref callback));
            HARTTransactionInfo transaction = (HARTTransactionInfo)queue.Single();
            new HartChannel(deviceFile).Execute(transaction);
            // The answer is altered after the channel has filled it and before the DTM sees it.
            change?.Invoke(transaction);
            dtm.CommModule.OnTransactionResponse(transaction);
            return transaction.TBlock.BlockResult;
        }

        [Fact]
        public void TheSimulatedDeviceIsAccepted()
        {
            Assert.Equal(BLOCK_RESULT.FDT_BR_OK, Validate(SimulatedDevice.FileName));
            Assert.Empty(_Messages);
        }

        [Fact]
        public void AnotherManufacturerIsRejectedUnlessTheDtmIsTheTestOne()
        {
            // Byte 18 carries the manufacturer id. Setting it to 97 makes the device report 97
            // against the expected 96, and validation fails with a message naming both.
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate(SimulatedDevice.FileName, t => t.DataResponse[18] = 97));
            Assert.Equal("The connection to the device could not be established.\n\nThe DTM expects manufacturer id 96, the device reports 97.", _Messages.Single());

            // While a DtmSetup has changed the device's manufacturer id to 0x26 and its device
            // type to 0x80, validation is accepted even with byte 5 set to 0.
            using (DtmSetup setup = new DtmSetup())
            {
                string device = SimulatedDevice.FileName;
                setup.UseDevice(d => { d.SetAttributeValue("ManufacturerId", 0x26); d.SetAttributeValue("DeviceType", 0x80); });
                Assert.Equal(BLOCK_RESULT.FDT_BR_OK, Validate(device, t => t.DataResponse[5] = 0));
            }
        }

        [Fact]
        public void AnotherDeviceTypeIsRejected()
        {
            // Incrementing byte 2 raises the reported device type by one, from 24770 to 24771, and
            // the validation fails.
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate(SimulatedDevice.FileName, t => t.DataResponse[2]++));
            Assert.Equal("The connection to the device could not be established.\n\nThe DTM expects device type 24770, the device reports 24771.", _Messages.Single());
        }

        [Fact]
        public void AnOlderDeviceRevisionIsRejectedAndANewerOneAccepted()
        {
            // Byte 5 is the device revision, checked against a minimum of 3: revision 4 passes,
            // while 2 fails with a message naming both numbers.
            Assert.Equal(BLOCK_RESULT.FDT_BR_OK, Validate(SimulatedDevice.FileName, t => t.DataResponse[5] = 4));
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate(SimulatedDevice.FileName, t => t.DataResponse[5] = 2));
            Assert.Equal("The connection to the device could not be established.\n\nThe DTM expects device revision 3 or later, the device reports 2.", _Messages.Single());
        }

        [Fact]
        public void AHart5DeviceIsIdentifiedByItsOneByteIds()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // Builds a HART revision 5 device with device type 200. Inside the change callback
                // its answer is checked to be 12 bytes long, and it still validates.
                string device = setup.UseDevice(d => { d.SetAttributeValue("HartRevision", 5); d.SetAttributeValue("DeviceType", 200); });

                Assert.Equal(BLOCK_RESULT.FDT_BR_OK, Validate(device, t => Assert.Equal(12, t.DataResponse.Length)));
            }
        }

        [Fact]
        public void AShortAnswerOrACommunicationErrorFailsTheConnection()
        {
            // Three failures all give the same message without details: an answer cut to 8 bytes,
            // a device file that does not exist, and a command response of 64.
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate(SimulatedDevice.FileName, t => t.DataResponse = t.DataResponse.Take(8).ToArray()));
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate("no-such-device.xml"));
            Assert.Equal(BLOCK_RESULT.FDT_BR_ERROR, Validate(SimulatedDevice.FileName, t => t.CommandResponse = 64));
            Assert.Equal(Enumerable.Repeat("The connection to the device could not be established.", 3), _Messages);
        }

        [Fact]
        public void AnUploadCopiesTheDeviceIntoTheOfflineDataAndADownloadTheOtherWay()
        {
            DDFDTFrameWorkMain dtm = DtmSetup.ConnectedDtm();
            DeviceDriver driver = (DeviceDriver)dtm.DeviceDriver;
            List<string> events = new List<string>();
            using (AutoResetEvent finished = new AutoResetEvent(false))
            {
                // Each handler records the transfer id and its result, then sets the shared event
                // so the test can wait for each transfer in turn.
                dtm.Events.UploadFinished += (id, result) => { events.Add(id + " uploaded " + result); finished.Set(); };
                dtm.Events.DownloadFinished += (id, result) => { events.Add(id + " downloaded " + result); finished.Set(); };
                TransactionQueue queue = new TransactionQueue();
                ITransactionCallback callback = null;

                // The upload runs in the background. Once it ends, the offline tag holds the
                // device's PT-100-A rather than the default PT-100.
                dtm.CommModule.GetUploadTransactions("up", ref queue, ref callback);
                Assert.True(finished.WaitOne(10000));
                Assert.Equal("PT-100-A", driver.GetValue("tag", eOnOfflineIdx.eIndexOffline));

                // The download writes the changed offline damping to the device, where it can be
                // read back as the online value.
                driver.SetValue("damping", eOnOfflineIdx.eIndexOffline, "2");
                dtm.CommModule.GetDownloadTransactions("down", ref queue, ref callback);
                Assert.True(finished.WaitOne(10000));
                Assert.Equal("2", driver.GetValue("damping", eOnOfflineIdx.eIndexOnline));

                // A ValueChanged handler that throws makes the next upload and download both
                // report False, and the exception does not reach the test.
                driver.ValueChanged += name => { throw new InvalidOperationException(name); };
                dtm.CommModule.GetUploadTransactions("up again", ref queue, ref callback);
                Assert.True(finished.WaitOne(10000));
                dtm.CommModule.GetDownloadTransactions("down again", ref queue, ref callback);
                Assert.True(finished.WaitOne(10000));
                // Cancelling a transfer that has already finished returns false.
                Assert.False(dtm.Cancel("down again"));
            }
            Assert.Equal(new[] { "up uploaded True", "down downloaded True", "up again uploaded False", "down again downloaded False" }, events);
        }

        [Fact]
        public void ACancelStopsARunningTransferOnly()
        {
            DDFDTFrameWorkMain dtm = DtmSetup.ConnectedDtm();
            List<string> events = new List<string>();
            using (AutoResetEvent ended = new AutoResetEvent(false))
            {
                dtm.Events.UploadCancelled += id => { events.Add(id + " upload cancelled"); ended.Set(); };
                dtm.Events.DownloadCancelled += id => { events.Add(id + " download cancelled"); ended.Set(); };
                TransactionQueue queue = new TransactionQueue();
                ITransactionCallback callback = null;

                // With no transfer running under that id, Cancel returns false.
                Assert.False(dtm.Cancel("idle"));
                dtm.CommModule.GetUploadTransactions("up", ref queue, ref callback);
                // Cancel right after the request returns true and raises the cancelled event
                // rather than the finished one.
                Assert.True(dtm.Cancel("up"));
                Assert.True(ended.WaitOne(10000));
                dtm.CommModule.GetDownloadTransactions("down", ref queue, ref callback);
                Assert.True(dtm.Cancel("down"));
                Assert.True(ended.WaitOne(10000));
            }
            Assert.Equal(new[] { "up upload cancelled", "down download cancelled" }, events);
            // The cancelled upload left the offline tag at the default PT-100.
            Assert.Equal("PT-100", ((DeviceDriver)dtm.DeviceDriver).GetValue("tag", eOnOfflineIdx.eIndexOffline));
        }
    }
}
