/*
 * Builds a GET request to the base URI's solutions/software path with the PIT fields as query
 * parameters. It reads the whole response and deserializes it as a JSON array of SwlsObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using SolutionsFrameworkService.Models;

namespace IXVEVO.SSF.Controllers.Pit
{
    public class SwlsClient
    {
        private readonly Uri _basePidsUri;

        public SwlsClient(Uri basePidsUri)
        {
            _basePidsUri = basePidsUri;
        }

        public List<SwlsObject> CallSoftwareLookupService(PitArgs swlsArgs)
        {
            // Values are URL-encoded, so ampersands or equals signs stay in their field. Null fields
            // become empty values.
            var args =
                string.Format(
                    "?ProductNumber={0}&FriendlyName={1}&ClientName={2}&lc={3}&cc={4}&pid={5}&os={6}",
                    WebUtility.UrlEncode(swlsArgs.ProductNumber),
                    WebUtility.UrlEncode(swlsArgs.FriendlyName),
                    WebUtility.UrlEncode(swlsArgs.Client),
                    WebUtility.UrlEncode(swlsArgs.LC),
                    WebUtility.UrlEncode(swlsArgs.CC),
                    WebUtility.UrlEncode(swlsArgs.PID),
                    WebUtility.UrlEncode(swlsArgs.OS));
            // The base URI's text is used as is, so a trailing slash on it gives a double slash
            // before solutions.
            var swlsUri = string.Format("{0}/solutions/software{1}", _basePidsUri, args);
            var request = WebRequest.Create(swlsUri);

            string responseString;
            // GetResponse throws on a failed request, including HTTP error statuses for
            // HttpWebRequest, so the caller gets an exception rather than null.
            using (var response = request.GetResponse())
            {
                var responseStream = response.GetResponseStream();
                // A missing stream yields null instead of an empty list.
                if (responseStream == null)
                    return null;

                using (var streamReader = new StreamReader(responseStream))
                    responseString = streamReader.ReadToEnd();
            }

            var jsonSerializer = new JavaScriptSerializer();

            return jsonSerializer.Deserialize<List<SwlsObject>>(responseString);
        }
    }
}
