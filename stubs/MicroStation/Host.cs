// Stand-in for MicroStation's host program: opens a design file, loads an add-in, runs keyins
// and lists what was drawn. Written from CONNECTRebar's needs; not MicroStation's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.MstnPlatformNET;
using Bentley.MstnPlatformNET.InteropServices;

namespace MicroStation
{
    public static class Host
    {
        // Keyin to the handler's method, from the add-in's keyin table.
        private static readonly Dictionary<string, MethodInfo> keyinHandlers = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        // MicroStation.exe <add-in dll> [keyin ...]
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: MicroStation.exe <add-in dll> [keyin ...]");
                return 2;
            }
            OpenDesignFile();
            LoadAddIn(args[0]);
            foreach (string keyin in args.Skip(1))
            {
                RunKeyin(keyin);
            }
            while (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                System.Windows.Forms.Application.Run(System.Windows.Forms.Application.OpenForms[0]);
            }
            Console.Write(Listing());
            return 0;
        }

        // A new active design file, as a user's workspace file would have it.
        public static void OpenDesignFile()
        {
            DgnFile file = new DgnFile("Untitled.dgn");
            file.LevelCache.LevelNames.AddRange(new[] { "Rebar Chart Lines", "Rebar Chart Text" });
            file.TextStyles.Add(new DgnTextStyle("Rebar Chart", 0.0063, 0.0063));
            DgnModelStatus status;
            Session.Instance.ActiveDgnModel = file.CreateNewModel(out status, "Default", DgnModelType.Normal, false, null);
            Session.Instance.ActiveDgnFile = file;
            Utilities.ComApp.CadInputQueue.Keyins.Clear();
        }

        // Makes the class that carries AddInAttribute through its IntPtr constructor, runs it, and reads its keyin table.
        public static void LoadAddIn(string addInPath)
        {
            Assembly assembly = Assembly.LoadFrom(addInPath);
            Type addInType = assembly.GetTypes().Single(type => type.IsDefined(typeof(AddInAttribute), false));
            AddInAttribute attribute = addInType.GetCustomAttribute<AddInAttribute>();
            AddIn addIn = (AddIn)Activator.CreateInstance(addInType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
            addIn.Start(new string[0]);

            keyinHandlers.Clear();
            using (Stream keyinTree = assembly.GetManifestResourceStream(attribute.KeyinTree))
            {
                foreach (XElement handler in XDocument.Load(keyinTree).Descendants().Where(element => element.Name.LocalName == "KeyinHandler"))
                {
                    string function = (string)handler.Attribute("Function");
                    int dot = function.LastIndexOf('.');
                    keyinHandlers[(string)handler.Attribute("Keyin")] = assembly.GetType(function.Substring(0, dot), true)
                        .GetMethod(function.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                }
            }
        }

        // Runs the keyin through the handler whose keyin begins it, passing the rest of the text.
        public static void RunKeyin(string keyin)
        {
            keyin = keyin.Trim();
            string handled = keyinHandlers.Keys.Where(key => keyin.StartsWith(key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(key => key.Length).FirstOrDefault();
            if (handled == null)
            {
                Console.Error.WriteLine("Unknown keyin: " + keyin);
                return;
            }
            keyinHandlers[handled].Invoke(null, new object[] { keyin.Substring(handled.Length).Trim() });
        }

        // The keyins sent, then each model of the active file: its name and type, its lines, and its texts in master units.
        public static string Listing()
        {
            StringBuilder listing = new StringBuilder();
            foreach (string keyin in Utilities.ComApp.CadInputQueue.Keyins)
            {
                listing.AppendLine("keyin: " + keyin);
            }
            foreach (DgnModel model in Session.Instance.GetActiveDgnFile().Models)
            {
                double uorPerMaster = model.GetModelInfo().UorPerMaster;
                listing.AppendLine(FormattableString.Invariant($"model: {model.Name} ({model.Type}), {model.Elements.OfType<LineElement>().Count()} lines"));
                foreach (TextElement text in model.Elements.OfType<TextElement>())
                {
                    listing.AppendLine(FormattableString.Invariant($"  text \"{text.TextBlock.Text}\" at ({text.TextBlock.UserOrigin.X / uorPerMaster:0.#####}, {text.TextBlock.UserOrigin.Y / uorPerMaster:0.#####}) on {text.Level.Name}"));
                }
            }
            return listing.ToString();
        }
    }
}
