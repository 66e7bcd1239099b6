using System;
using System.Threading;
using CWGenericBase;
using DDFDTFrameWork;
using DeviceDriverAccess;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.Communication.Hart;

namespace ExampleFrame
{
    /// <summary>
    /// Does the frame's part: loads the DTM for a device description file, prints what it tells
    /// the frame, configures it, tries to connect, asks for online documentation and, given an
    /// export file, writes the text export of the root menu.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: ExampleFrame <device description file> [<export file>]");
                return 2;
            }
            SimulatedDevice.FileName = args[0];

            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            dtm.Events.ErrorMessage += text => Console.WriteLine("DTM error message: " + text);
            dtm.Events.Progress += (text, percent, visible) => Console.WriteLine("Progress: {0} {1}%{2}", text, percent, visible ? string.Empty : " (done)");

            InformationInfo info = dtm.GetInformation();
            Console.WriteLine("DTM: {0}, version {1}, {2:yyyy-MM-dd}, vendor {3}", info.Name, info.Version, info.Date, info.Vendor);
            string name, vendor, information;
            Console.WriteLine(dtm.GetCatalogEntry(out name, out vendor, out information)
                ? "Catalog: " + name + " (" + vendor + "): " + information : "Catalog: not listed");

            ParameterInfo parameters = dtm.GetParameters();
            Console.WriteLine("Parameters: device {0}, vendor {1}, version {2}, {3:yyyy-MM-dd}, manufacturer {4}, device type {5}, classification {6}",
                parameters.DeviceName, parameters.Vendor, parameters.Version, parameters.Date, parameters.ManufacturerId, parameters.DeviceTypeId, parameters.ClassificationId);

            Console.WriteLine("Functions:");
            foreach (FunctionEntry function in dtm.GetFunctions().Entries)
            {
                Console.WriteLine("  {0,5} {1} [{2}] module {3} \"{4}\" ActiveX {5} {{{6}}}", function.Id, dtm.Dict(function.Label),
                    function.Status == STATUS.STANDARD_FUNCTION_INVISIBLE ? "invisible" : "visible", function.ProgId, function.InitString,
                    dtm.GetActiveXProgId(string.Empty, function.Id), dtm.GetActiveXGuid(string.Empty, function.Id));
            }

            dtm.Configure();
            dtm.CommModule.CommunicationReference = new HartChannel(args[0]);
            Console.WriteLine("Connect: " + (dtm.Connect() ? "connected" : "not connected"));

            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                dtm.JobManager.JobEnded += job =>
                {
                    Console.WriteLine("Job {0}: {1} {2}", job.Name, job.Status, job.ErrorText);
                    ended.Set();
                };
                Console.WriteLine("Online documentation: " + (dtm.GetDocumentation("documentation", string.Empty) ? "started" : "refused"));
                ended.WaitOne(10000);
            }

            if (args.Length > 1)
            {
                TextExport export = new TextExport(args[1], dtm);
                dtm.BrowseModule(export, "root_menu", DATASET.DATASET_ONLINE);
                export.Release();
                Console.WriteLine("Text export written to " + args[1]);
            }

            dtm.Release();
            return 0;
        }
    }
}
