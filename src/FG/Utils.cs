namespace FG
{
    public static class Utils
    {
        /// <summary>
        /// Minutes and seconds, e.g. 75 gives "01:15".
        /// </summary>
        public static string FormatedTime(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }
}
