/*
 * A page queued in the session's Targets for a detail visit, with any phones already known for it.
 */
namespace Obsalin.OrpiCom.Bot
{
    public class LeadTarget
    {
        public string Sku { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
    }
}
