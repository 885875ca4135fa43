namespace priletix
{
    /// <summary>
    /// Possible states of PrileTix.
    /// </summary>
    public enum LSState
    {
        /// <summary>PrileTix is currently being modeled.</summary>
        Modeling,

        /// <summary>PrileTix is running.</summary>
        Running,

        /// <summary>PrileTix is paused.</summary>
        Paused,

        /// <summary>PrileTix has been stopped.</summary>
        Stopped
    }
}
