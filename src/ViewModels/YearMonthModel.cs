/*
 * Pairs an integer Year and Month; neither is range-checked here.
 */
namespace WeldeTia.ViewModels
{
    public class YearMonthModel
    {
        public int Year { get; set; }
        public int Month { get; set; }
    }
}
