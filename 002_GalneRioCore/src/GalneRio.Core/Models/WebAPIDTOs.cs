/*
 * Request and response shapes for calling the web API. APIRequestParameters gathers everything one
 * call needs, AuthenticateResponse holds a returned token, and APIResponse, Status and Message
 * carry a status code with a list of messages.
 */
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// Only a container for nested types. Refer to them as APIRequest.Authentication and so on,
    /// which keeps them apart from the top-level Authentication.
    /// </summary>
    public class APIRequest
    {
        public class Authentication
        {
            public string Key { get; set; }
            public string BasicType { get; set; }
            public string BearerType { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
        }
        public class BodyParameter
        {
            public string key { get; set; }
            public string value { get; set; }
        }
        public class RequestParameter
        {
            public string key { get; set; }
            public string value { get; set; }
        }
    }

    public class APIRequestParameters
    {
        public string requestType { get; set; }
        public string baseAddress { get; set; }
        public string actionUri { get; set; }
        public string contentTypeHeader { get; set; }
        public int timeout { get; set; }
        public int Retries { get; set; }
        /// <summary>
        /// Dictionaries reject duplicate keys, unlike the header list in APIConfig.
        /// </summary>
        public IDictionary<string, string> headerParameters { get; set; }
        public IDictionary<string, string> requestParameters { get; set; }
        public object bodyParameters { get; set; }
        /// <summary>
        /// CancellationToken is a struct, so when left unset it equals CancellationToken.None,
        /// which never cancels.
        /// </summary>
        public System.Threading.CancellationToken cancelToken { get; set; }
    }

    public class APIResponse
    {
        public Status Status { get; set; }
    }

    public class AuthenticateResponse
    {
        /// <summary>
        /// The names follow the OAuth 2.0 token response, where expires_in is a lifetime in seconds
        /// counted from issue.
        /// </summary>
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string token_type { get; set; }
    }

    public class Message
    {
        public string code { get; set; }
        public string description { get; set; }
        public string detailDescription { get; set; }
    }

    public class Status
    {
        public string code { get; set; }
        public List<Message> messages { get; set; }
    }
    public class UserAccount
    {
        public string User { get; set; }
        public string Password { get; set; }
    }
    public class EmailDTO
    {
        public string Email { get; set; }
        public bool GeneralEmailOptIn { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UpdatedByIp { get; set; }
    }

}
