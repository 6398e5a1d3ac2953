namespace Talberen.ralneDor.Documents
{
    /// <summary>
    /// The documents bundled in RalnedorStructure and RalnedorStructure_Qs. Nothing reads members
    /// of them yet; a bundle's unset document is null.
    /// </summary>
    public class ShuttleFileDoc
    {
    }

    public class TxDataFileDoc
    {
    }

    public class TxTemplateDoc
    {
    }

    public class QueryFileDoc
    {
    }

    public class QsInputFileDocs
    {
    }

    public class QsTemplateDoc
    {
    }

    public class QsDataDictionaryDoc
    {
    }

    public class QsDataFileDoc
    {
    }
}
