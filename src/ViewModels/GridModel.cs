/*
 * Carries a JSON response with a position string and a list of messages on top of ResponseModel's
 * values. Unlike ReportResponseModel, the list is stored exactly as received.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WeldeTia.ViewModels
{
    public class GridModel : ResponseModel
    {
        private string position;
        [JsonProperty("position")]
        public string Position
        {
            get { return position; }
            set { position = value; }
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
            }
        }

    }
}
