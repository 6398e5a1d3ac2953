// Stand-in for the ERPConnect library (SAP RFC client): a remote function module call. Its
// interface comes from the SAP stand-in, which also runs it.
namespace ERPConnect
{
    /// <summary>
    /// A function module with its parameters. Exports are the values sent to SAP, Imports the
    /// values SAP returns.
    /// </summary>
    public class RFCFunction
    {
        private readonly R3Connection connection;

        internal RFCFunction(R3Connection connection, string name)
        {
            this.connection = connection;
            this.Name = name;
            this.Exports = new RFCParameterCollection();
            this.Imports = new RFCParameterCollection();
            this.Changings = new RFCParameterCollection();
            this.Tables = new RFCTableCollection();
        }

        public string Name { get; private set; }

        public RFCParameterCollection Exports { get; private set; }

        public RFCParameterCollection Imports { get; private set; }

        public RFCParameterCollection Changings { get; private set; }

        public RFCTableCollection Tables { get; private set; }

        /// <summary>
        /// Runs the function on the connection's system. An ABAP exception raised there comes
        /// back as an ERPException carrying its name.
        /// </summary>
        public void Execute()
        {
            this.connection.Session.Execute(this);
        }
    }
}
