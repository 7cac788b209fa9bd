/*
 * Search response: a page of InstallmentBinDetails rows plus a TotalCount held apart from that
 * list; each row also has its own TotalCount member.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.InstallmentBinMessages
{
    public class SearchInstallmentBinRes : TransformResponseBase
    {
        public List<InstallmentBinDetails> InstallmentBins { get; set; }
        public int TotalCount { get; set; }
    }
}
