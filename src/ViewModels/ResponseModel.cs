/*
 * Abstract base for the JSON response models, holding the info and hasNext values.
 */
using Newtonsoft.Json;

namespace WeldeTia.ViewModels
{
    public abstract class ResponseModel
    {
        private int info;
        [JsonProperty("info")]
        public int Info { get; set; }

        private bool hasNext;
        [JsonProperty("hasNext")]
        public bool HasNext { get; set; }

    }
}
