namespace priletix
{
    /// <summary>Defines the signature of a function returning an array of longs.</summary>
    /// <param name="argumentValues"></param>
    public delegate long[] LSIntArrayExternalFunction(LSExternalArgumentValues argumentValues);
}
