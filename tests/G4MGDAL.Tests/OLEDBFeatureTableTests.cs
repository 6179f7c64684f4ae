/*
 * Checks that an Oracle source that can't be reached fails quietly. ConnectDB gives null with a
 * message, TestOracleConnect gives something other than "OK", and Open gives false with ErrorMsg
 * set.
 */
using GIS4Mobile;
using Xunit;

namespace G4MGDAL.Tests
{
    public class OLEDBFeatureTableTests
    {
        /// <summary>
        /// Port 1 on localhost, which the test expects to refuse the connection.
        /// </summary>
        const string Oracle = "Data Source=localhost:1/none;User Id=g4m;Password=g4m";

        [Fact]
        public void AnOracleSourceThatCantBeReachedGivesNullOrFalseAndTheMessage()
        {
            string msg;
            Assert.Null(OLEDBFeatureTable.ConnectDB(Oracle, out msg));
            Assert.NotEqual("", msg);
            Assert.NotEqual("OK", OLEDBFeatureTable.TestOracleConnect(Oracle));

            OLEDBFeatureTable tbl = new OLEDBFeatureTable(Oracle);
            tbl.Name = "TREES";
            Assert.False(tbl.Open(new SyncLog(s => { })));
            Assert.NotEqual("", tbl.ErrorMsg);
        }
    }
}
