namespace WeldeTia.Utils
{
    /// <summary>
    /// Slovak month names, as shown in the reports list and used in document file names.
    /// </summary>
    public static class MonthConverter
    {
        private static readonly string[] mesiace = { "Január", "Február", "Marec", "Apríl", "Máj", "Jún", "Júl", "August", "September", "Október", "November", "December" };

        /// <summary>
        /// month is 1 to 12; any other number throws IndexOutOfRangeException.
        /// </summary>
        public static string ToString(int month)
        {
            return mesiace[month - 1];
        }
    }
}
