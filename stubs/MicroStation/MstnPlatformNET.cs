// Stand-in for MicroStation's API (Bentley.MstnPlatformNET and Bentley.Interop.MicroStationDGN),
// written from CONNECTRebar's calls; not MicroStation's code.
using System;
using System.Collections.Generic;
using Bentley.DgnPlatformNET;
using Bentley.Interop.MicroStationDGN;
using Bentley.MstnPlatformNET;

namespace Bentley.MstnPlatformNET
{
    public abstract class AddIn
    {
        protected AddIn(IntPtr mdlDesc)
        {
        }

        protected abstract int Run(string[] commandLine);

        internal int Start(string[] commandLine)
        {
            return Run(commandLine);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }

        // The name of the add-in's embedded keyin table.
        public string KeyinTree { get; set; }
    }

    public sealed class Session
    {
        public static Session Instance { get; } = new Session();

        internal DgnFile ActiveDgnFile;
        internal DgnModel ActiveDgnModel;

        public DgnFile GetActiveDgnFile()
        {
            return ActiveDgnFile;
        }

        public DgnModel GetActiveDgnModel()
        {
            return ActiveDgnModel;
        }
    }
}

namespace Bentley.MstnPlatformNET.InteropServices
{
    public static class Utilities
    {
        public static Application ComApp { get; } = new Application();
    }
}

namespace Bentley.MstnPlatformNET.WinForms
{
    public class Adapter : System.Windows.Forms.Form
    {
        // MicroStation hangs the form on its own main window; the stand-in has none, so the form stays a window of its own.
        public void AttachAsTopLevelForm(AddIn addIn, bool keepPosition)
        {
        }
    }
}

namespace Bentley.Interop.MicroStationDGN
{
    public class Application
    {
        public CadInputQueue CadInputQueue { get; } = new CadInputQueue();
    }

    public class CadInputQueue
    {
        internal readonly List<string> Keyins = new List<string>();

        // Keeps each keyin; "model active NAME" makes that model of the active file the active model.
        public void SendCommand(string keyin, bool journal)
        {
            keyin = keyin.Trim();
            Keyins.Add(keyin);
            const string modelActive = "model active ";
            if (keyin.StartsWith(modelActive, StringComparison.OrdinalIgnoreCase))
            {
                Session session = Session.Instance;
                DgnFile file = session.GetActiveDgnFile();
                StatusInt status;
                DgnModel model = file.LoadRootModelById(out status, file.FindModelIdByName(keyin.Substring(modelActive.Length).Trim().Trim('"')), true, false, false);
                if (model != null)
                {
                    session.ActiveDgnModel = model;
                }
            }
        }
    }
}
