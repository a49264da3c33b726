/*
 * Adds a work status, a last message string and a DateTime to the inherited email data.
 */
using System;
using System.Windows.Forms;
using X.CommLib.LightYear;
using X.CommLib.Net;

namespace SimpleMailSender
{
    public class WorkItem : EmailData
    {
        public WorkStatus WorkStatus { get; set; }
        public string LastMessage { get; set; }
        public DateTime LastUpTime { get; set; }

    }
}
