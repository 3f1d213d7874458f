/*
 * Server base address and route segments. Send places each branch straight before the application
 * identifier, e.g. "…:5000/ad/" followed by the identifier.
 */
namespace TalleRo.CrossPromo.Core
{
    public class CrossPromoConstants
    {
        public const string ServerAdress = "http://promo-server.example:5000";

        public const string AdBranch = "ad/";
        public const string ImpressionBranch = "cpm/";
        public const string ClickBranch = "cpc/";
        public const string EmptyBranch = "";

        public const string TestVideoLink = @"http://clips.vorwaerts-gmbh.de/VfE_html5.mp4";
    }
}
