/*
 * One timestamped log line, kept in Session.Logs when AddLog is asked to save it.
 */
using System;

namespace Obsalin.OrpiCom.Bot
{
    public class Log
    {
        public DateTime Time { get; set; }
        public string Text { get; set; }
        public ObsalinKey Key { get; set; }
    }
}
