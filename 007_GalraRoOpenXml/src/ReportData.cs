/*
 * Carries the object a report is built from, plus metadata: a user, a logged-in credential and a
 * date that defaults to creation time.
 */
using GalraRo.Core.Security.Credentials;
using System;

namespace GalraRo.OpenXml
{
    public class ReportData
    {
        public object Data { get; set; }
        public ReportInfo Info { get; set; } = new ReportInfo();
    }

    public class ReportInfo
    {
        public object User { get; set; }
        public DateTime Date { get; set; } = DateTime.Now;

        public UserCredential UsuarioLogado { get; set; }
    }
}
