namespace evdeza.company.outlook.addin
{
    /// <summary>
    /// Callback signature matching NewInspector, taking the new inspector as object.
    /// </summary>
    public delegate void IInspectorsEvents_NewInspectorEventHandler(object Inspector);
}
