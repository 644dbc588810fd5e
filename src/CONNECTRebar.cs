/*
 * Registers a MicroStation add-in and a key-in handler that prepares the session and then opens a
 * form. The constructor stores the loaded add-in in a static field, and Instance and MyAddin both
 * return that field, so both are null until the host constructs the add-in. The handler sends
 * key-ins to set annotation scale to 1 and activate the text style named in settings, then shows
 * the file-selection form attached to the add-in.
 */
using System;
using System.Resources;
using System.Windows.Forms;

//BENTLEY NAMESPACES
using Bentley.DgnPlatformNET;
using Bentley.MstnPlatformNET;
using Bentley.MstnPlatformNET.InteropServices;
using Bentley.Interop.MicroStationDGN;
using ResourceManager = System.Resources.ResourceManager;
using PELTELIN.CADD.RebarData;

//GLOBAL ALIASES
using Application = Bentley.Interop.MicroStationDGN.Application;
using Bentley.GeometryNET;
using Point3d = Bentley.GeometryNET.Point3d;
using Point2d = Bentley.GeometryNET.Point2d;
using Geometry = Bentley.GeometryNET;
using Exception = System.Exception;

namespace CONNECTRebar
{
    /// <summary>
    /// The key-in tree file maps command strings to static handlers such as CreateRebarChart.
    /// </summary>
    [AddInAttribute(MdlTaskID = "CONNECTRebar", KeyinTree = "CONNECTRebar.commands.xml")]
    internal sealed class CONNECTRebar : AddIn
    {
        public static CONNECTRebar s_addin;

        private CONNECTRebar(System.IntPtr mdlDesc) : base(mdlDesc)
        {
            s_addin = this;
        }

        protected override int Run(string[] commandLine)
        {
            // Run does no work at load, so commands reach this code only through the key-in
            // handlers.
            return 0;
        }

        internal static CONNECTRebar MyAddin
        {
            get { return s_addin; }
        }

        internal static CONNECTRebar Instance
        {
            get { return s_addin; }
        }

    }

    internal class KeyinCommands
    {

        public static void CreateRebarChart(string unparsed)
        {
            //Make sure that scale factor is set to 1.0
            Application app = Utilities.ComApp;

            app.CadInputQueue.SendCommand("model set annotationscale 1", false);

            string cmdString = "textstyle active " + global::CONNECTRebar.Properties.Settings.Default.TextStyleName;
            app.CadInputQueue.SendCommand(cmdString, false);

            SelectFileToConvertForm form = new SelectFileToConvertForm();

            // Attaching relies on Instance, so this fails if the constructor has not run yet.
            form.AttachAsTopLevelForm(CONNECTRebar.Instance, true);

            // Show is non-modal, so the handler returns while the form stays open.
            form.Show();
        }
    }
}
