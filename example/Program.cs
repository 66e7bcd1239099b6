/*
 * Drives one device description DTM from the command line through the calls a frame makes, in a
 * fixed order. The simulated device file is set before the DTM is created. The user role is set on
 * its SDK manager component before anything else is asked. The communication channel is attached
 * after Configure and before Connect. Options are found by position with Array.IndexOf, and each
 * takes the argument right after it. The exit code is 2 for bad usage, 1 when the requested
 * function could not be opened and 0 otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CWGenericBase;
using DDFDTFrameWork;
using DeviceDriverAccess;
using XPComponent.DDSDK1Manager;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.Communication.Hart;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ExampleFrame
{
    /// <summary>
    /// Does the frame's part: loads the DTM for a device description file, gives it the user role
    /// asked for, prints what it tells the frame, configures it, tries to connect, asks for online documentation and, given an
    /// export file, writes the text export of the root menu that the DTM names for its online
    /// function, from the device while connected, else from the offline data.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms and the COM-created GUI container both need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: ExampleFrame <device description file> [<export file>] [--user <role name>] [--open <function id> [--screenshot <png file>]]");
                return 2;
            }
            // IndexOf gives -1 for a missing option, and the later checks require an index above
            // 0, where the description file stands.
            int open = Array.IndexOf(args, "--open");
            int screenshot = Array.IndexOf(args, "--screenshot");
            int user = Array.IndexOf(args, "--user");
            SimulatedDevice.FileName = args[0];

            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            if (user > 0)
            {
                SdkUserRole role;
                // The role name is matched against the SdkUserRole names ignoring case; an unknown
                // name lists the valid ones and exits with 2.
                if (!Enum.TryParse(args[user + 1], true, out role))
                {
                    Console.WriteLine("user roles: " + string.Join(", ", Enum.GetNames(typeof(SdkUserRole))));
                    return 2;
                }
                ((DDSDKManager)dtm.Components.GetComponent("SDKManager")).UserRole = (int)role;
            }
            // The handlers are attached before any other DTM call, so messages from GetInformation
            // onward are printed.
            dtm.Events.ErrorMessage += text => Console.WriteLine("DTM error message: " + text);
            // With visible false the line gets a done suffix, e.g. ("Reading", 100, false) prints
            // "Progress: Reading 100% (done)".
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
                // {0,5} right-aligns the id in five columns and {{{6}}} puts literal braces around
                // the GUID, so id 2 prints as "    2" and a GUID g as "{g}"; invisible functions
                // are listed too, only marked.
                Console.WriteLine("  {0,5} {1} [{2}] module {3} \"{4}\" ActiveX {5} {{{6}}}", function.Id, dtm.Dict(function.Label),
                    function.Status == STATUS.STANDARD_FUNCTION_INVISIBLE ? "invisible" : "visible", function.ProgId, function.InitString,
                    dtm.GetActiveXProgId(string.Empty, function.Id), dtm.GetActiveXGuid(string.Empty, function.Id));
            }

            dtm.Configure();
            // The channel is built from the same description file as the simulated device, and
            // Connect sends its transactions over this reference.
            dtm.CommModule.CommunicationReference = new HartChannel(args[0]);
            bool connected = dtm.Connect();
            Console.WriteLine("Connect: " + (connected ? "connected" : "not connected"));

            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                // The handler is attached before documentation is requested, so a job that ends at
                // once still sets the event.
                dtm.JobManager.JobEnded += job =>
                {
                    Console.WriteLine("Job {0}: {1} {2}", job.Name, job.Status, job.ErrorText);
                    ended.Set();
                };
                Console.WriteLine("Online documentation: " + (dtm.GetDocumentation("documentation", string.Empty) ? "started" : "refused"));
                // The wait ends after 10000 ms at the latest; when no job ends, the program goes
                // on anyway.
                ended.WaitOne(10000);
            }

            // A second argument that starts with "--" is an option, not an export file.
            if (args.Length > 1 && !args[1].StartsWith("--"))
            {
                // The init string of function 2 is split on '|' and the part starting with
                // "RootMenu=" is kept without it. For example, "Mode=1|RootMenu=root_menu" gives
                // "root_menu". First throws InvalidOperationException when no part has the prefix.
                string rootMenu = dtm.GetFunctions().GetFunctionEntry(2).InitString.Split('|').First(p => p.StartsWith(RootMenuPrefix)).Substring(RootMenuPrefix.Length);
                TextExport export = new TextExport(args[1], dtm);
                // Online data is browsed only when Connect succeeded, otherwise the offline data
                // set.
                dtm.BrowseModule(export, rootMenu, connected ? DATASET.DATASET_ONLINE : DATASET.DATASET_OFFLINE);
                export.Release();
                Console.WriteLine("Text export written to " + args[1]);
            }

            // Without --open this is true and no window is made; without --screenshot a null path
            // is passed, so the window stays until the user closes it.
            bool opened = open <= 0 || OpenFunction(dtm, int.Parse(args[open + 1]), screenshot > 0 ? args[screenshot + 1] : null);

            // Release comes only after any window has been closed or captured, and whether or not
            // the function opened.
            dtm.Release();
            return opened ? 0 : 1;
        }

        private const string RootMenuPrefix = "RootMenu=";

        /// <summary>
        /// Opens the function's GUI in a window, in the container the DTM names for it; with a
        /// screenshot file the window is saved to it and closed, else it stays until the user
        /// closes it. Closing asks the module to disconnect. False when no container of that kind
        /// is available.
        /// </summary>
        private static bool OpenFunction(DDFDTFrameWorkMain dtm, int functionId, string screenshot)
        {
            string containerProgId = dtm.GetActiveXProgId(string.Empty, functionId);
            CWGuiContainer container;
            try
            {
                // Only COMException is caught; any other failure of creation or of the cast
                // propagates out of Main.
                container = (CWGuiContainer)CoDIA.Infrastructure.Factories.ComFactory.CreateByProgId(containerProgId);
            }
            catch (COMException)
            {
                Console.WriteLine("Function {0}: its container {1} is not available", functionId, containerProgId);
                return false;
            }
            Form window = new Form();
            window.Text = dtm.Dict(dtm.GetFunctions().GetFunctionEntry(functionId).Label);
            window.Size = new Size(800, 600);
            container.Dock = DockStyle.Fill;
            window.Controls.Add(container);
            window.FormClosing += (sender, e) => Console.WriteLine("Close: " + container.Close());
            // The container is docked in the form before Open is called, so the function's GUI is
            // opened inside a control that already has its window.
            container.Open(dtm, functionId);
            Console.WriteLine("Opened function {0} in {1}", functionId, container.Module.GetType().Name);
            if (screenshot == null)
            {
                // Run blocks until the window closes, after which the function counts as opened.
                Application.Run(window);
                return true;
            }
            window.Show();
            // Show does not block. Twenty rounds of DoEvents with 50 ms sleeps give the window
            // about one second to paint before capture.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            using (Bitmap image = new Bitmap(window.Width, window.Height))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // CopyFromScreen copies the screen area at the window's position and size, frame
                // included, so anything lying over the window ends up in the image too.
                graphics.CopyFromScreen(window.Location, Point.Empty, window.Size);
                image.Save(screenshot, ImageFormat.Png);
            }
            Console.WriteLine("Screenshot written to " + screenshot);
            // This raises FormClosing as well, so the container's Close result is printed on this
            // path too.
            window.Close();
            return true;
        }
    }
}
