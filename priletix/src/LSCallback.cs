namespace priletix
{
    /// <summary>Defines the signature of a callback.</summary>
    /// <param name="solver">The calling PrileTix.</param>
    /// <param name="type">The type of callback.</param>
    public delegate void LSCallback(PrileTix solver, LSCallbackType type);
}
