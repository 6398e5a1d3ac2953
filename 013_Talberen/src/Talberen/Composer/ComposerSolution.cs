/*
 * Data-contract record for one solution file, holding its name and modification details and
 * ordering itself by name.
 */
using System;
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class ComposerSolution : IComparable
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string modifiedDate { get; set; }
        [DataMember]
        public string modifiedBy { get; set; }

        /// <summary>
        /// A null argument sorts first. Otherwise names compare ordinally ignoring case, so "alpha"
        /// before "Beta" gives a negative result.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            ComposerSolution other = obj as ComposerSolution;
            return string.Compare(name, other.name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
