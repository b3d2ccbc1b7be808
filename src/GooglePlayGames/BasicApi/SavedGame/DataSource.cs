namespace GooglePlayGames.BasicApi.SavedGame {

    /// <summary>
    /// Identifies where the data will be retrieved from.
    /// </summary>
    public enum DataSource {
        /// <summary>
        /// Reads from the cache if the data is available and up to date, otherwise
        /// waits to retrieve the data from the network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Forces the data to be read from the network.
        /// </summary>
        ReadNetworkOnly
        // NOTE: there is no "read from cache only" option as this is non deterministic
        // we don't know when the cache will be updated from the network.
    }
}
