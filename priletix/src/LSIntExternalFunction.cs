namespace priletix
{
    /// <summary>Defines the signature of a function returning a long.</summary>
    /// <param name="context"></param>
    public delegate long LSIntExternalFunction(LSExternalArgumentValues context);
}
