using System;
using System.Collections.Generic;

namespace SVRemotable
{
    /// <summary>
    /// The mapping entries of one form, in the order the fields were visited.
    /// </summary>
    [Serializable]
    public class TalberenMappingDataCollection : List<TalberenMappingData>
    {
    }
}
