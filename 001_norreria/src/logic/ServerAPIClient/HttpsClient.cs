/*
 * Posts a byte payload to the URL from Constants and returns the HTTP status code with the full
 * response body as a tuple. Error statuses that arrive with a response are returned the same way
 * rather than thrown.
 */
using System.Net;
using System.IO.Compression;
using norreria.Logic;

namespace belmelio.logic.ServerAPIClient
{
    public class HttpsClient
    {

        public static System.Tuple<int, byte[]> SendRequest(byte[] message)
        {
            string url = Constants.GetUrlActions();

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Headers.Add(V.ci.bnt(), V.ci.bnu());

                string refId = Constants.getRefId();

                request.Headers.Add(V.ci.bnv(), refId);

                request.ContentType = V.ci.bnw();
                
                request.Method = V.ci.bnx();
                
                // ContentLength must match the bytes written next; a null message throws
                // NullReferenceException here.
                request.ContentLength = message.Length;
                
                request.GetRequestStream().Write(message, 0, message.Length);
                
                request.GetRequestStream().Close();

                // GetResponse throws WebException for error statuses, so those responses are
                // handled in the catch below.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                
                HttpStatusCode statusCode = response.StatusCode;
                
                var resultStream = readToEnd(response.GetResponseStream());

                try
                {
                    // Close failures are ignored because the body has already been copied into
                    // memory.
                    response.Close();
                }
                catch (System.Exception exception) { }

                return new System.Tuple<int, byte[]>((int)statusCode, resultStream.ToArray());
            }
            catch (WebException exception)
            {
                // When there is no response, as with a connection failure, the exception is
                // rethrown with its stack intact.
                if (exception.Response == null) { throw; }

                HttpStatusCode statusCode = ((HttpWebResponse)exception.Response).StatusCode;

                var resultStream = readToEnd(exception.Response.GetResponseStream());

                try
                {
                    exception.Response.Close();
                }
                catch (System.Exception) { }

                return new System.Tuple<int, byte[]>((int)statusCode, resultStream.ToArray());
            }
        }

        /// <summary>
        /// Copies the stream in 1024-byte chunks until Read returns 0, then rewinds the copy; the
        /// input stream is not disposed here.
        /// </summary>
        private static System.IO.MemoryStream readToEnd(System.IO.Stream stream)
        {
            var outputStream = new System.IO.MemoryStream();

            int bytesRead;

            byte[] buffer = new byte[1024];

            do
            {
                bytesRead = stream.Read(buffer, 0, buffer.Length);
                outputStream.Write(buffer, 0, bytesRead);
            }
            while (bytesRead > 0);
            outputStream.Seek(0, System.IO.SeekOrigin.Begin);

            return outputStream;
        }
    }
}
