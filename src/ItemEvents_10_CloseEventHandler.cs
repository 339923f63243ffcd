namespace evdeza.company.outlook.addin
{
    /// <summary>
    /// Callback signature matching ItemEvents_10.Close, with cancel passed by reference.
    /// </summary>
    public delegate void ItemEvents_10_CloseEventHandler(ref bool cancel);
}
