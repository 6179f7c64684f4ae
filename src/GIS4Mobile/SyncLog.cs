using System;

namespace GIS4Mobile
{
    /// <summary>
    /// The log of one sync: each line is handed to the writer that the sync gave.
    /// </summary>
    public class SyncLog
    {
        private readonly Action<string> m_writer;

        public SyncLog(Action<string> writer)
        {
            m_writer = writer;
        }

        public void Add(string txt)
        {
            m_writer(txt);
        }
    }
}
