using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Keysight.N8844A.Internal
{
    /// <summary>
    /// Writes an upload request with attachments as a multipart/mixed body: the request as JSON
    /// first, then one part per attachment, its reference id in Content-ID and its name as the
    /// file name.
    /// </summary>
    public class DatasetUploadMultipartRequestFactory
    {
        public string Boundary { get; } = Guid.NewGuid().ToString("N");

        public Stream CreateContent(DatasetUploadRequest request)
        {
            var content = new MultipartContent("mixed", Boundary);
            var json = new StringContent(JsonConvert.SerializeObject(request));
            json.Headers.ContentType.MediaType = "application/json";
            content.Add(json);
            foreach (var attachment in request.Attachments)
            {
                var part = new StreamContent(attachment.ContentFactory());
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = attachment.Name };
                part.Headers.Add("Content-ID", attachment.ReferenceId.ToString());
                content.Add(part);
            }
            return content.ReadAsStream();
        }
    }
}
