namespace priletix
{
    /// <summary>Defines the signature of a function returning a double.</summary>
    /// <param name="context"></param>
    public delegate double LSDoubleExternalFunction(LSExternalArgumentValues context);
}
