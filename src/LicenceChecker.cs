namespace WeldeTia
{
    /// <summary>
    /// The licence's expiry comes from the maker's licence, which this program does not hold. With
    /// the expiry unknown the licence is not valid and no days are left.
    /// </summary>
    public static class LicenceChecker
    {
        public static int DaysLeft => 0;

        public static bool CheckLicenseValidity() => DaysLeft > 0;
    }
}
