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

        /// <summary>
        /// Base address for the lookup service; a trailing slash would give a double slash before
        /// "solutions".
        /// </summary>
        public SwlsClient(Uri basePidsUri)
        {
            _basePidsUri = basePidsUri;
        }

        public List<SwlsObject> CallSoftwareLookupService(PitArgs swlsArgs)
        {
            // Values are inserted unescaped, so spaces, ampersands or equals signs in a friendly
            // name change the query. Null fields become empty values.
            var args =
                string.Format(
                    "?ProductNumber={0}&FriendlyName={1}&ClientName={2}&lc={3}&cc={4}&pid={5}&os={6}",
                    swlsArgs.ProductNumber,
                    swlsArgs.FriendlyName,
                    swlsArgs.Client,
                    swlsArgs.LC,
                    swlsArgs.CC,
                    swlsArgs.PID,
                    swlsArgs.OS);
            var swlsUri = string.Format("{0}/solutions/software{1}", _basePidsUri, args);
            var request = (HttpWebRequest)WebRequest.Create(swlsUri);

            var responseStream = request.GetResponse().GetResponseStream();
            // A null stream yields a null list, which the caller then enumerates.
            if (responseStream == null)
                return null;

            var streamReader = new StreamReader(responseStream);
            
            string responseString = streamReader.ReadToEnd();

            var jsonSerializer = new JavaScriptSerializer();

            // The JSON must be an array of objects; property names map onto SwlsObject members.
            var result = jsonSerializer.Deserialize<List<SwlsObject>>(responseString);

            return result;
        }
    }
}
