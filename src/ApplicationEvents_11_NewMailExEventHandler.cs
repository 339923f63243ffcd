/*
 * Callback signature matching NewMailEx, receiving all entry IDs as one string.
 */
namespace evdeza.company.outlook.addin
{
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
}
