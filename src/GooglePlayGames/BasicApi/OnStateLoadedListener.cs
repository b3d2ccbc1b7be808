namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Listener for reading/writing states. This must be implemented by the game developer.
    /// Methods are invoked, if possible, on Unity's main thread. Otherwise it's
    /// invoked on a separate worker thread.
    /// </summary>
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);

        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        void OnStateSaved(bool success, int slot);
    }
}
