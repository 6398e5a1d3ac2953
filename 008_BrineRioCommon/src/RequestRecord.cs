/*
 * Names one request by id and flags whether it is to be removed.
 */
using System;

namespace BrineRio.Common
{
    [Serializable]
    public class RequestRecord
    {
        public string RequestId { get; set; }

        public bool IsRemove { get; set; }
    }
}
