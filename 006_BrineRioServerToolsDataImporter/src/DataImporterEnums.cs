/*
 * Declares a two-value status and a database kind of SQLite or SQL.
 */
namespace BrineRio.ServerTools.DataImporter
{
    public enum Status
    {
        Selection,
        Migration
    }

    public enum DataBaseType
    {
        SQLITE,
        SQL
    }
}
