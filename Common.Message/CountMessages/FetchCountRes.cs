/*
 * Response carrying the single count that a FetchCountReq asked for.
 */
using Framework.Definitions.Transform;

namespace Common.Message.CountMessages
{
    public class FetchCountRes : TransformResponseBase
    {
        public int Count { get; set; }
    }
}
