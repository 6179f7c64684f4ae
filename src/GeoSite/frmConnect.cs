using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GeoSite
{
    /// <summary>
    /// A connection dialog: ConnectString is set before ShowDialog, which fills the fields from it,
    /// and read after OK. Each kind of source gives its prefix, separator and the key of server,
    /// port, database, user and password; an empty key hides its field.
    /// </summary>
    public partial class frmConnect : Form
    {
        public string ConnectString = "";
        private readonly string m_prefix;
        private readonly char m_separator;
        private readonly string[] m_keys;
        private readonly TextBox[] m_fields;

        protected frmConnect(string title, string prefix, char separator, string[] keys)
        {
            InitializeComponent();
            Text = title;
            m_prefix = prefix;
            m_separator = separator;
            m_keys = keys;
            m_fields = new TextBox[] { txtServer, txtPort, txtDatabase, txtUser, txtPassword };
            Label[] labels = { lblServer, lblPort, lblDatabase, lblUser, lblPassword };
            for (int i = 0; i < keys.Length; i++)
            {
                m_fields[i].Visible = labels[i].Visible = keys[i] != "";
            }
        }

        private void frmConnect_Load(object sender, EventArgs e)
        {
            string s = ConnectString;
            if (s.StartsWith(m_prefix)) s = s.Substring(m_prefix.Length);
            foreach (string part in s.Split(m_separator))
            {
                int p = part.IndexOf('=');
                if (p <= 0) continue;
                string key = part.Substring(0, p).Trim();
                int i = Array.FindIndex(m_keys, k => k != "" && string.Equals(k, key, StringComparison.OrdinalIgnoreCase));
                if (i >= 0) m_fields[i].Text = part.Substring(p + 1).Trim();
            }
        }

        protected string MakeConnectString()
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < m_keys.Length; i++)
            {
                if (m_keys[i] != "" && m_fields[i].Text.Trim() != "") parts.Add(m_keys[i] + "=" + m_fields[i].Text.Trim());
            }
            return m_prefix + string.Join(m_separator.ToString(), parts);
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            ConnectString = MakeConnectString();
        }
    }
}
