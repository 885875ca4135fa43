namespace priletix
{
    /// <summary>
    /// Defines the codes of the different errors managed by PrileTix.
    /// </summary>
    public enum LSErrorCode
    {
        /// <summary>Illegal API operation.</summary>
        Api,
        /// <summary>Error while manipulating a file.</summary>
        File,
        /// <summary>Invalid model.</summary>
        Model,
        /// <summary>Invalid callback.</summary>
        Callback,
        /// <summary>Invalid license.</summary>
        License,
        /// <summary>Invalid solver usage.</summary>
        Solver,
        /// <summary>Internal Error.</summary>
        Internal,
        /// <summary>Error while manipulating the modeler.</summary>
        Modeler,
        /// <summary>Error while manipulating cloud API.</summary>
        Cloud
    }
}
