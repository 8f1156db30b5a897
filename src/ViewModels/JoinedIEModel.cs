/*
 * Holder for nullable Dovoz and Vyvoz values, each with its own KodKrajiny string.
 */
namespace WeldeTia.ViewModels
{
    public class JoinedIEModel
    {
        public int? Dovoz { get; set; }
        public string DovozKodKrajiny { get; set; }
        public int? Vyvoz { get; set; }
        public string VyvozKodKrajiny { get; set; }
    }
}
