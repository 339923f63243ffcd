/*
 * Holds one AddinContext, created lazily and handed out by GetInstance; the private constructor
 * stops other code from creating more.
 */
namespace evdeza.company.outlook.addin.BusinessObjects
{
    public sealed class AddinContext
    {
        AddinContext()
        {
        }

        public static AddinContext GetInstance()
        {
            return Nested.Instance;
        }

        class Nested
        {
            /// <summary>
            /// The empty static constructor stops Instance from being initialized before Nested is
            /// first touched.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly AddinContext Instance = new AddinContext();
        }
    }
}
