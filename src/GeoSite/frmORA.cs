/*
 * Oracle connection dialog: its empty keys hide the port and database fields, and a Test button
 * shows what OLEDBFeatureTable.TestOracleConnect returns for the connection string.
 */
using System;
using System.Windows.Forms;
using G4MGDAL;

namespace GeoSite
{
    /// <summary>
    /// Connection to Oracle: Data Source=...;User Id=...;Password=...
    /// </summary>
    public class frmORA : frmConnect
    {
        public frmORA() : base("Oracle", "", ';', new string[] { "Data Source", "", "", "User Id", "Password" })
        {
            cmdTest.Visible = true;
            cmdTest.Click += cmdTest_Click;
        }

        private void cmdTest_Click(object sender, EventArgs e)
        {
            // Tests the fields as currently typed, before OK sets ConnectString.
            MessageBox.Show(OLEDBFeatureTable.TestOracleConnect(MakeConnectString()));
        }
    }
}
