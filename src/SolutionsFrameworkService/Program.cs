/*
 * Runs an HTTP loop that serves requests one at a time in arrival order. Each request to
 * /pit/start or /pit builds a PitController from its query over one shared in-memory cache. Only
 * /pit/start calls Run, and both paths answer with the key's ScanResult as JSON. Any other path
 * gets a 404 with no body.
 */
using System;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.Controllers.Pit;

namespace SolutionsFrameworkService
{
    /// <summary>
    /// Console start: listens on the ListenerPrefix of App.config and answers /pit/start and /pit
    /// with the key's current ScanResult as JSON.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // One cache for the whole process, so a scan started through /pit/start is seen by
            // later /pit requests with the same query.
            var cache = new InMemoryCache<ScanResult>();
            var listener = new HttpListener();
            listener.Prefixes.Add(SsfConfigurationManager.AppSettings["ListenerPrefix"]);
            listener.Start();
            while (true)
            {
                // GetContext blocks until a request arrives; the loop has no exit, so Main returns
                // only if an exception escapes it.
                var context = listener.GetContext();
                var request = context.Request;
                var response = context.Response;
                var path = request.Url.AbsolutePath;
                if (path == "/pit/start" || path == "/pit")
                {
                    // A new controller is built for every request, so state lasts between requests
                    // only through the cache.
                    var controller = new PitController(request.Url.Query, cache, request);
                    if (path == "/pit/start")
                        controller.Run();

                    // GetResults is null for a key that was never scanned; ToJson passes the null
                    // through and the body becomes the JSON null.
                    var body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(ToJson(controller.GetResults())));
                    response.ContentType = "application/json";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                // Close sends the response, including the 404 case, which has no body.
                response.Close();
            }
        }

        /// <summary>
        /// A failed scan's Exception goes out as its message, with the inner exception's message.
        /// </summary>
        private static object ToJson(ScanResult results)
        {
            // Only a Result holding an Exception is reshaped; a null ScanResult and a successful
            // list go out unchanged.
            var error = results == null ? null : results.Result as Exception;
            if (error == null)
                return results;

            return new
                {
                    results.Progress,
                    results.Time,
                    Result = new { error.Message, InnerMessage = error.InnerException?.Message }
                };
        }
    }
}
