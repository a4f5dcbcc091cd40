using System.IO;
using System.Net;
using belmelio.logic.Managing.Messages;
using belmelio.logic.ServerAPIClient;
using belmelio.utils.Converters;

namespace norreria.logic.Feedback
{
    /// <summary>
    /// Sends the feedback straight to the vendor's actions address.
    /// </summary>
    public static class FeedbackCore
    {
        /// <summary>
        /// Posts the feedback message as the converter writes it; returns the HTTP status,
        /// -1 when no answer came.
        /// </summary>
        public static int SendRequestToApi(string email, string lang, string subject, string message, IBinaryConverter converter)
        {
            using (var stream = new MemoryStream())
            {
                new FeedbackMessage(Direction.Request, email, lang, subject, message).SaveToStream(stream, converter);
                try
                {
                    return HttpsClient.SendRequest(stream.ToArray()).Item1;
                }
                catch (WebException)
                {
                    return -1;
                }
            }
        }
    }
}
