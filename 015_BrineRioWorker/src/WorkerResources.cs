namespace BrineRio.Worker
{
    /// <summary>
    /// Strings of the worker, looked up in WorkerResources.resx.
    /// </summary>
    internal class WorkerResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BrineRio.Worker.WorkerResources", typeof(WorkerResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Logon token could not be received for the Windows user..
        /// </summary>
        internal static string IDS_TokenNotReceived
        {
            get { return ResourceManager.GetString("IDS_TokenNotReceived"); }
        }
    }
}
