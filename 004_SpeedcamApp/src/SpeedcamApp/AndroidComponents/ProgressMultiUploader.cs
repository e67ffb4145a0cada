/*
 * Sends form fields and files as one multipart/form-data POST on a worker thread and reports
 * progress. Upload first encodes every field part and file header, adding file sizes to get an
 * exact Content-Length. It then streams the fields, each file in 8192-byte chunks between its
 * header and a CRLF, and the closing boundary. The response body is returned as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// One progress report; ProgressPercent is filled only in Uploading reports.
    /// </summary>
    public class VideoOperationProgress
    {
        public VideoOperationState State { get; set; }
        public byte ProgressPercent { get; set; }
    }

    public class ProgressMultiUploader
    {
        private string _url;
        private string _boundary;
        private byte[] _boundaryBytes;
        private byte[] _trailer;
        private int chunkSize = 8192;

        public ProgressMultiUploader(string url)
        {
            _url = url;
            // The boundary is fixed per instance from the current tick count in hex, so every
            // request from this uploader uses the same one.
            _boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            _boundaryBytes = System.Text.Encoding.ASCII.GetBytes("--" + _boundary + "\r\n");
            _trailer = System.Text.Encoding.ASCII.GetBytes("\r\n");
        }

        /// <summary>
        /// The token also goes to Task.Run, so a token cancelled before the work starts yields a
        /// cancelled task instead of null. progress must not be null, since Upload reports to it
        /// directly.
        /// </summary>
        public async Task<string> UploadAsync(Dictionary<string, string> formValues, Dictionary<string, string> fileNamesPaths, CancellationToken cancellationToken, IProgress<VideoOperationProgress> progress)
        {
            return await Task.Run(() =>
            {
                return Upload(formValues, fileNamesPaths, cancellationToken, progress);
            }, cancellationToken);
        }

        private string Upload(Dictionary<string, string> formValues, Dictionary<string, string> fileNamesPaths, CancellationToken cancellationToken, IProgress<VideoOperationProgress> progress)
        {
            HttpWebRequest request = WebRequest.Create(new Uri(_url)) as HttpWebRequest;
            request.Method = "POST";
            // With write buffering off, the body is streamed, so ContentLength must be set
            // beforehand and match the bytes written exactly; the timeout is five minutes.
            request.AllowWriteStreamBuffering = false;
            request.Timeout = 300000;
            request.ContentType = "multipart/form-data; boundary=" + _boundary;

            List<byte[]> formItems = new List<byte[]>(fileNamesPaths.Count);
            List<byte[]> headerItems = new List<byte[]>(fileNamesPaths.Count);
            long contentLength = 0;

            for (int i = 0; i < formValues.Count; i++)
            {
                string formitem2 = "--" + _boundary + "\r\n" +
                   "Content-Disposition: form-data; name=\"" +
                   formValues.ElementAt(i).Key + "\"\r\n\r\n" +
                   formValues.ElementAt(i).Value + "\r\n";

                byte[] formitembytes2 = Encoding.UTF8.GetBytes(formitem2);
                contentLength += formitembytes2.Length;
                formItems.Add(formitembytes2);
            }

            // Headers are matched to files by index in the write loop, which relies on both loops
            // enumerating the same dictionary in the same order. Each file adds its header, its
            // size on disk and the CRLF trailer to the length.
            for (int i = 0; i < fileNamesPaths.Count; i++)
            {
                string header = "--" + _boundary + "\r\n" +
                    "Content-Disposition: form-data; name=\"" + fileNamesPaths.ElementAt(i).Key + "\"; filename=\"" + Path.GetFileName(fileNamesPaths.ElementAt(i).Value) + "\"\r\n" +
                    "Content-Type: application/octet-stream\r\n\r\n";

                byte[] headerbytes = Encoding.UTF8.GetBytes(header);
                headerItems.Add(headerbytes);

                var fileInfo = new FileInfo(fileNamesPaths.ElementAt(i).Value);

                contentLength += headerbytes.Length + fileInfo.Length + _trailer.Length;
            }

            byte[] closingBytes = System.Text.Encoding.ASCII.GetBytes("--" + _boundary + "--\r\n");
            contentLength += closingBytes.Length;
            request.ContentLength = contentLength;

            byte[] buffer = new Byte[chunkSize];
            int bytesRead;
            long totalBytesWritten = 0;
            byte previousPercent = 0;

            using (Stream formDataStream = request.GetRequestStream())
            {
                foreach (byte[] formItem in formItems)
                    formDataStream.Write(formItem, 0, formItem.Length);

                for (int i = 0; i < fileNamesPaths.Count; i++)
                {
                    FileStream fileStream = new FileStream(fileNamesPaths.ElementAt(i).Value, FileMode.Open, FileAccess.Read);
                    BinaryReader binaryReader = new BinaryReader(fileStream);

                    // The first chunk is read before the header is written; an empty file still
                    // gets its header and trailer.
                    bytesRead = binaryReader.Read(buffer, 0, chunkSize);

                    formDataStream.Write(headerItems.ElementAt(i), 0, headerItems.ElementAt(i).Length);

                    while (bytesRead > 0)
                    {
                        // Cancellation is checked once per chunk; when requested, the request is
                        // aborted and null is returned instead of a response.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            request.Abort();
                            formDataStream.Close();

                            return null;
                        }

                        formDataStream.Write(buffer, 0, bytesRead);
                        totalBytesWritten += bytesRead;

                        // Only file bytes are counted, against a total that includes headers and
                        // boundaries. For example, 499,712 of 1,000,000 gives 49.97, which
                        // Convert.ToByte rounds to 50; a report goes out only when the whole
                        // percent rises.
                        byte currentPercent = Convert.ToByte(((double)totalBytesWritten / contentLength * 100));
                        if (currentPercent > previousPercent)
                        {
                            progress.Report(new VideoOperationProgress() { State = VideoOperationState.Uploading, ProgressPercent = currentPercent });
                            previousPercent = currentPercent;
                        }
                        bytesRead = binaryReader.Read(buffer, 0, chunkSize);
                    }

                    formDataStream.Write(_trailer, 0, _trailer.Length);
                    binaryReader.Close();
                    fileStream.Close();
                }

                formDataStream.Write(closingBytes, 0, closingBytes.Length);
                formDataStream.Close();
            }

            progress.Report(new VideoOperationProgress() { State = VideoOperationState.ServerProcessing });

            // GetResponse blocks until the server answers, hence the ServerProcessing report just
            // before it.
            WebResponse webResponse = request.GetResponse();

            progress.Report(new VideoOperationProgress() { State = VideoOperationState.UploadDone });

            Stream stream = webResponse.GetResponseStream();
            StreamReader reader = new StreamReader(stream);
            string textfilehtml = reader.ReadToEnd();
            stream.Close();
            reader.Close();

            return textfilehtml;
        }
    }
}
