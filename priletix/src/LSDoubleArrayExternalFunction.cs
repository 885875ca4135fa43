namespace priletix
{
    /// <summary>Defines the signature of a function returning an array of doubles.</summary>
    /// <param name="argumentValues"></param>
    public delegate double[] LSDoubleArrayExternalFunction(LSExternalArgumentValues argumentValues);
}
