/*
 * Callback signature matching ItemSend; handlers may set Cancel by reference.
 */
namespace evdeza.company.outlook.addin
{
    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
}
