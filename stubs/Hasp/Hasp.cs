// Stand-in for the dongle runtime (its managed API, native library and local licence manager),
// which can't be had here. It behaves as a machine with no protection key and no licence manager:
// every call answers KeyNotFound and returns no data. No licence is read, made or installed.
namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        KeyNotFound
    }

    public static class Hasp
    {
        /// <summary>
        /// Would read the data that format asks for (a host fingerprint, for one) from the keys in
        /// scope.
        /// </summary>
        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            info = null;
            return HaspStatus.KeyNotFound;
        }

        /// <summary>
        /// Would install a licence update (V2C) on its key.
        /// </summary>
        public static HaspStatus Update(string updateData, ref string ackData)
        {
            ackData = null;
            return HaspStatus.KeyNotFound;
        }
    }
}
