/*
 * Three bool flags for run, submit and revise, all false by default.
 */
using System.Xml.Serialization;

namespace Talberen.ralneDor.Components
{
    public struct ActionsOnFile
    {
        public bool Run;
        public bool Submit;
        public bool Revise;
    }
}
