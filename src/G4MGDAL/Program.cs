/*
 * Loads saved settings, reads the command line for a batch switch and a config-file name, logs
 * what it finds, stores batch mode in the shared settings and runs Form1 with both values.
 */
using System;
using System.Windows.Forms;
using Gis4MobileGDAL;

namespace G4MGDAL
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {


            Setup.Settings.Load("Gis4MobileGDAL");
            string configName = "";
            bool batch = false;
            foreach (var a in args)
            {
                // Case-insensitive; an argument starting with "-g" switches on batch mode, one
                // such as "-f=my-gis.cfg" does not.
                if (a.ToLower().IndexOf("-g") ==0)
                {
                    batch = true;
                }
                if (a.ToLower().IndexOf("-f=")>=0)
                {
                    // Takes everything after the first three characters, so "-F=Site.cfg" yields
                    // "Site.cfg" with its case kept; a later such argument replaces an earlier
                    // one, and none leaves the name empty.
                    configName = a.Substring(3).Trim();
                    ObveTia.ToolsQ.WriteLogFile("GeoSync kaldt med cfg-file:" + configName);
                    Console.WriteLine("CFG-fil: " + configName);
                }
            }

            if (batch)
            {
                ObveTia.ToolsQ.WriteLogFile("GeoSync kaldt som scheduled job");
            }


            Application.EnableVisualStyles();
            // WinForms requires this before the first window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            // Set before Form1 is constructed.
            Setup.Settings.batchMode = batch;
            Application.Run(new Form1(batch, configName));



        }
    }
}
