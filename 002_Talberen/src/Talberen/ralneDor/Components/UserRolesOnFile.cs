/*
 * Two flags for creator and reviewer roles, both false by default.
 */
using System.Xml.Serialization;

namespace Talberen.ralneDor.Components
{
    public struct UserRolesOnFile
    {
        public bool CreatorOfFile;
        public bool ReviewerOfFile;
    }
}
