/*
 * Lists storage kinds; the player's URL, MIME and existence checks branch only on FilePath.
 */
namespace PlayerTranscoder
{
    public enum StorageType
    {
        RiakURL,
        FilePath,
        RemoteFile,
        DecoratedRemoteFilePath
    }

}
