namespace evdeza.company.outlook.addin
{
    /// <summary>
    /// Callback signature matching NewExplorer, taking the new explorer as object.
    /// </summary>
    public delegate void IExplorersEvents_NewExplorer(object Explorer);
}
