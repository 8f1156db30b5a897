/*
 * Holds a user record that Newtonsoft.Json fills from a response, adding an ID, full name, login,
 * a flag and an access token to the inherited info and hasNext values. A key missing from the JSON
 * leaves its field at the default: 0, null or false.
 */
using Newtonsoft.Json;

namespace WeldeTia.ViewModels
{
    public class CehzUserModel : ResponseModel
    {
        private long userID;

        [JsonProperty("userId")]
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string fullname;

        [JsonProperty("fullname")]
        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        private string login;

        [JsonProperty("login")]
        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        private bool isUserCehzFarmar;

        /// <summary>
        /// The JSON key differs from the property name. Serialization follows the attribute, so
        /// renaming the property keeps the wire format, but editing the key string breaks the
        /// mapping.
        /// </summary>
        [JsonProperty("isUserCehzf")]
        public bool IsUserCehzFarmar
        {
            get { return isUserCehzFarmar; }
            set { isUserCehzFarmar = value; }
        }

        private string accessToken;

        [JsonProperty("accessToken")]
        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }
    }
}
