// Stand-in for the ERPConnect library (SAP RFC client): its licence call. The key is taken and
// nothing is unlocked by it.
namespace ERPConnect
{
    public static class LIC
    {
        /// <summary>
        /// Takes the licence key. The replacement neither stores nor checks it, and it grants
        /// nothing.
        /// </summary>
        public static void SetLic(string key)
        {
        }
    }
}
