/*
 * Carries a report check result and moves the first message into SuccessMessage as soon as the
 * list is assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace WeldeTia.ViewModels
{
    public class ReportResponseModel : ResponseModel
    {
        private bool correctGrid;
        [JsonProperty("correctGrid")]
        public bool CorrectGrid
        {
            get { return correctGrid; }
            set { correctGrid = value; }
        }

        private List<string> messages;
        [JsonProperty("messages")]
        public List<string> Messages
        {
            get
            {
                return messages;
            }
            set
            {
                messages = value;
                // This changes the list that was passed in. For example, a list of "ok" and "warn"
                // leaves SuccessMessage as "ok" and Messages holding only "warn". A null or empty
                // list leaves SuccessMessage unchanged.
                if (messages != null && messages.Count > 0)
                {
                    this.SuccessMessage = messages.ElementAt(0);
                    messages.RemoveAt(0);
                }
            }
        }

        private string successMessage;
        public string SuccessMessage
        {
            get
            {
                return successMessage;
            }
            set
            {
                successMessage = value;
            }
        }

    }
}
