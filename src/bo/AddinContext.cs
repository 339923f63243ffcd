/*
 * Holds a single AddinContext for the process: the private constructor blocks other instances, and
 * GetInstance returns the one built by the nested class.
 */
using evdeza.company.outlook.addin.shared;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin.bo
{
    public sealed class AddinContext
    {
        private AddinContext() { }

        public static AddinContext GetInstance()
        {
            return Nested._manager;
        }

        private class Nested
        {
            static Nested() { }
            internal static readonly AddinContext _manager = new AddinContext();
        }

    }
}
