/*
 * Loads and updates slot-numbered state blobs, reporting outcomes to an OnStateLoadedListener.
 */
namespace GooglePlayGames.Native {
using GooglePlayGames.BasicApi;



    internal interface AppStateClient {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
