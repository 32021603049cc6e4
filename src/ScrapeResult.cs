using System.Collections.Generic;

namespace Obsalin
{
    public class ScrapeResult
    {
        readonly AppSession Session;

        public ScrapeResult(AppSession session)
        {
            Session = session;
        }

        // The session's own list, so leads of earlier runs count as duplicates.
        public List<Lead> Datas => Session.Results;

        public void AddData(Lead lead)
        {
            if (Session.Cfg.IsSaveOnlyHasPhone && string.IsNullOrEmpty(lead.Phone)) return;
            Datas.Add(lead);
        }
    }
}
