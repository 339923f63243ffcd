namespace evdeza.company.outlook.addin
{
    /// <summary>
    /// Parameterless callback signature matching ExplorerEvents_10.Close.
    /// </summary>
    public delegate void ExplorerEvents_10_Close();
}
