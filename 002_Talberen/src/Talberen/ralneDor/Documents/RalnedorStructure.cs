/*
 * Groups a shuttle file, data file and template document into one value.
 */
namespace Talberen.ralneDor.Documents
{
    public struct RalnedorStructure
    {
        public ShuttleFileDoc ShuttleFileDoc;
        public TxDataFileDoc TxDataFileDoc;
        public TxTemplateDoc TxTemplateDoc;
    }
}
