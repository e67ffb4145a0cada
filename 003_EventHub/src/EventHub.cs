/*
 * Sends binary events to an Event Hub over AMQP when that transport is configured and connected,
 * and over an HTTPS POST otherwise. The settings supply the namespace, key, path, group and
 * preferred mode. The client constructor derives the AMQP host, the HTTPS messages URI and one
 * shared access signature token from them. ConnectAsync opens a connection, then a session, then a
 * sender link, waiting on each with a timeout, and switches the effective transport to AMQP only
 * once the link attaches. SendAsync tries AMQP first and falls back to HTTPS with retries when no
 * Accepted outcome arrives; CloseAsync and Dispose tear the AMQP objects down.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Security.Authentication;
using Amqp;
using Amqp.Framing;
using Amqp.Types;

namespace EventHub
{
    /// <summary>
    /// With Amqp, ConnectAsync tries to open a sender link. With Http, setup is skipped and every
    /// send goes straight to the HTTPS POST path.
    /// </summary>
    public enum EventHubClientMode
    {
        Amqp,
        Http
    };

    /// <summary>
    /// The client reads these values once, in its constructor, and stores the results, so later
    /// changes do not affect an existing client.
    /// </summary>
    public interface IEventHubClientSettings
    {
        string ServiceNamespace { get; }
        string HttpsServiceAddress { get; }
        string SenderKeyName { get; }
        string SenderKey { get; }
        string EventHubPath { get; }
        string MessageGroup { get; }
        EventHubClientMode Mode { get; }
    }

    /// <summary>
    /// Mode is Http here, so a client built from these settings never opens an AMQP connection and
    /// sends every event by HTTPS.
    /// </summary>
    public class FcdEventHubClientSettings : IEventHubClientSettings
    {
        public string ServiceNamespace
        {
            get { return "sample-namespace"; }
        }

        public string HttpsServiceAddress
        {
            // Built from ServiceNamespace, so the HTTPS host is the same host the client uses for
            // AMQP.
            get { return string.Format("https://{0}.servicebus.windows.net", ServiceNamespace); }
        }

        public string SenderKeyName
        {
            get { return "Sender"; }
        }

        public string SenderKey
        {
            get { return "<sender-key>"; }
        }

        public string EventHubPath
        {
            get { return "fcd"; }
        }

        public string MessageGroup
        {
            get { return "spd"; }
        }

        public EventHubClientMode Mode
        {
            get { return EventHubClientMode.Http; }
        }
    }

    /// <summary>
    /// Holds at most one AMQP connection, session and sender link at a time, plus a precomputed
    /// HTTPS endpoint and token. _amqpState stops the Closed handlers from re-entering close or
    /// reconnecting during a deliberate teardown.
    /// </summary>
    public class EventHubClient : IDisposable
    {
        readonly string _host;
        readonly int _port;

        readonly string _senderKeyName;
        readonly string _senderKey;

        readonly string _eventHubPath;
        readonly string _group;
        readonly string _senderLinkName;

        readonly Uri _httpsServiceUri;
        readonly string _httpsSharedAccessSignature;

        Connection _connection;
        Session _session;
        SenderLink _sender;

        /// <summary>
        /// _mode is the configured transport and is never reassigned. _currentMode is what
        /// SendAsync checks: each ConnectAsync resets it to Http, and only the sender link's attach
        /// callback sets it to Amqp.
        /// </summary>
        readonly EventHubClientMode _mode;
        EventHubClientMode _currentMode;

        /// <summary>
        /// Lets ConnectAsync, CloseAsync and the Closed handlers tell three cases apart: a failed
        /// connect (Connecting), a drop of a live link (Connected) and a deliberate teardown
        /// (Closing).
        /// </summary>
        AmqpState _amqpState;

        enum AmqpState
        {
            Connecting,
            Connected,
            Closing,
            Closed
        }

        /// <summary>
        /// EventHubClient constructor.
        /// </summary>
        /// <param name="settings">Settings for Event Hub.</param>
        public EventHubClient(IEventHubClientSettings settings)
        {
            _host = string.Format("{0}.servicebus.windows.net", settings.ServiceNamespace);
            // 5671 is the standard AMQP-over-TLS port, which matches the "AMQPS" scheme used when
            // the connection is opened.
            _port = 5671;

            _senderKeyName = settings.SenderKeyName;
            _senderKey = settings.SenderKey;

            _eventHubPath = settings.EventHubPath;
            _group = settings.MessageGroup;
            // For SenderKeyName "Sender" and group "spd", this gives "sender-spd".
            _senderLinkName = string.Format("{0}-{1}", _senderKeyName, _group).ToLower();

            // The URI is the HTTPS address, then the hub path, then /messages, with query
            // parameters for a server-side timeout and the API version.
            _httpsServiceUri = new Uri(string.Format("{0}/{1}/messages?timeout=60&api-version=2015-01", settings.HttpsServiceAddress, _eventHubPath));
            // Computed once, with an expiry ten years ahead, and sent as the Authorization header
            // of every HTTPS request.
            _httpsSharedAccessSignature = GenerateSharedAccessSignatureToken(_httpsServiceUri, _senderKeyName, _senderKey, DateTime.UtcNow.AddYears(10));

            _mode = settings.Mode;
            _currentMode = settings.Mode;

            // Starting in Closed lets the first ConnectAsync in Amqp mode open the connection.
            _amqpState = AmqpState.Closed;
        }

        /// <summary>
        /// Connect the event hub client.
        /// </summary>
        /// <param name="millisecondsTimeout">Timeout in miliseconds, -1 for indefinitely [30s by default]</param>
        public async Task ConnectAsync(int millisecondsTimeout = 30000)
        {
            ClosedCallback onClosed = null;

            // internal function for reconnection
            Action<IAmqpObject, Error> reconnect = (sender, error) =>
            {
                var isConnected = (_amqpState == AmqpState.Connected);

                this.CloseAsync().Wait();

                if (isConnected)
                {
                    this.ConnectAsync(millisecondsTimeout).Wait();
                }
            };

            // The task is completed synchronously before it is awaited, so ConnectAsync returns as
            // soon as the blocking waits below end.
            var connectTask = new TaskCompletionSource<object>();

            // The effective mode is reset to Http first, so SendAsync uses HTTPS until a new
            // sender link attaches and keeps using it if AMQP setup fails.
            try
            {
                // default mode          
                _currentMode = EventHubClientMode.Http;

                // open AMQP
                if (_mode == EventHubClientMode.Amqp && _amqpState == AmqpState.Closed)
                {
                    // Connecting tells the Closed handler below to wake the waiting thread instead
                    // of reconnecting.
                    _amqpState = AmqpState.Connecting;

                    bool isConnected = false;
                    // Signalled either by the open callback or by Closed during Connecting,
                    // whichever comes first, so a refused connection ends the wait before the
                    // timeout.
                    var connectionEvent = new ManualResetEvent(false);
                    // The key name and key are passed as the Address user and password over the
                    // AMQPS scheme.
                    _connection = new Connection(new Address(_host, _port, _senderKeyName, _senderKey, "/", "AMQPS"), null, null, (connection, open) =>
                    {
                        isConnected = true;
                        connectionEvent.Set();
                    });
                    _connection.Closed += (sender, error) =>
                    {
                        // A close during Connecting only releases the waiter. A close after
                        // Connected tears down and reconnects. During Closing, CloseAsync returns
                        // at once.
                        var isReconnecting = false;

                        if (_amqpState == AmqpState.Connecting)
                        {
                            connectionEvent.Set();
                        }
                        else if (_amqpState == AmqpState.Connected)
                        {
                            isReconnecting = true;
                        }

                        // CloseAsync sets the Closing state before closing, so the handler that
                        // this teardown fires again does nothing.
                        CloseAsync().Wait();

                        if (isReconnecting)
                        {
                            ConnectAsync(millisecondsTimeout).Wait();
                        }
                    };

                    // On timeout, CloseAsync returns the state to Closed; isConnected stays false,
                    // so the session and link are not created.
                    if (!connectionEvent.WaitOne(millisecondsTimeout))
                    {
                        await CloseAsync();
                    }

                    // False when Closed fired before the open callback, or when the wait timed
                    // out.
                    if (isConnected)
                    {
                        ManualResetEvent senderLinkEvent;

                        _session = new Session(_connection);
                        // Session drops go through the reconnect lambda defined above.
                        _session.Closed += onClosed = (sender, error) => reconnect(sender, error);

                        senderLinkEvent = new ManualResetEvent(false);
                        // The link targets the hub path. Its attach callback is the only place
                        // that sets Connected and switches the effective mode to Amqp.
                        _sender = new SenderLink(_session, _senderLinkName, new Target { Address = _eventHubPath }, (link, attach) =>
                        {
                            _amqpState = AmqpState.Connected;
                            _currentMode = EventHubClientMode.Amqp;
                            senderLinkEvent.Set();
                        });
                        _sender.Closed += (sender, error) =>
                        {
                            var isReconnecting = false;

                            if (_amqpState == AmqpState.Connecting)
                            {
                                senderLinkEvent.Set();
                            }
                            else if (_amqpState == AmqpState.Connected)
                            {
                                isReconnecting = true;
                            }

                            CloseAsync().Wait();

                            if (isReconnecting)
                            {
                                ConnectAsync(millisecondsTimeout).Wait();
                            }
                        };

                        // If the link does not attach in time, closing leaves the client in Http
                        // mode.
                        if (!senderLinkEvent.WaitOne(millisecondsTimeout))
                        {
                            this.CloseAsync().Wait();
                        }
                    }
                }

                // Completes normally whether AMQP came up or not. Callers see the outcome only in
                // which transport SendAsync picks.
                connectTask.SetResult(null);
            }
            catch (Exception ex)
            {
                // Setup exceptions close whatever objects were opened and are not rethrown.
                this.CloseAsync().Wait();
                connectTask.SetResult(null);
            }

            await connectTask.Task;
        }

        /// <summary>
        /// Send message to Event Hub.
        /// </summary>
        /// <param name="sessionId">Partition key for Event Hub messages</param>
        /// <param name="properties">User properties for Event Hub message</param>
        /// <param name="data">Data for Event Hub message</param>
        /// <param name="millisecondsTimeout">Timeout in miliseconds for Event Hub client wait, -1 for indefinitely [30s by default]</param>
        /// <returns>True when everything is OK, false otherwise.</returns>
        public async Task<bool> SendAsync(string sessionId, Dictionary<string, string> properties, byte[] data, int millisecondsTimeout = 30000)
        {
            // Starts false, so any path that does not reach an Accepted outcome falls through to
            // HTTPS.
            bool result = false;

            var sendTask = new TaskCompletionSource<bool>();

            // send data to eventhub
            try
            {
                // AMQP is used only while the link is attached and no close has run since.
                if (_currentMode == EventHubClientMode.Amqp && _amqpState == AmqpState.Connected)
                {
                    ManualResetEvent sentEvent;

                    var messageValue = new Message
                    {
                        BodySection = new Data { Binary = data },
                        Properties = new Amqp.Framing.Properties(),
                        MessageAnnotations = new Amqp.Framing.MessageAnnotations(),
                    };

                    if (!string.IsNullOrEmpty(sessionId))
                    {
                        // Event Hubs reads this annotation as the partition key, so events with
                        // the same sessionId go to the same partition.
                        messageValue.MessageAnnotations[new Symbol("x-opt-partition-key")] = sessionId;
                    }
                    if (!string.IsNullOrEmpty(_group))
                    {
                        // The group from the settings travels as the AMQP GroupId property.
                        messageValue.Properties.GroupId = _group;
                    }
                    if (properties != null && properties.Count > 0)
                    {
                        messageValue.ApplicationProperties = new Amqp.Framing.ApplicationProperties();
                        foreach (KeyValuePair<string, string> kv in properties)
                        {
                            // User properties become AMQP application properties. An empty or null
                            // dictionary adds no section.
                            messageValue.ApplicationProperties[kv.Key] = (string)kv.Value;
                        }
                    }

                    sentEvent = new ManualResetEvent(false);
                    // The callback runs when the broker settles the message. Any outcome other
                    // than Accepted, such as Rejected, leaves result false.
                    _sender.Send(messageValue, (link, message2, outcome, state) =>
                    {
                        result = (outcome is Accepted);
                        sentEvent.Set();
                    }, null);

                    // Waiting past the timeout counts as failure, so the HTTPS fallback runs.
                    if (!sentEvent.WaitOne(millisecondsTimeout))
                    {
                        result = false;
                    }                    
                }
            }
            catch (Exception ex)
            {
                // A send exception, for example from a link that closed underneath, also falls
                // through to HTTPS.
                result = false;
            }

            if (!result)
            {
                // Counts retries, not attempts; the rule below allows at most two retries.
                var retryCount = 0;

                do
                {
                    // prepare http request
                    HttpStatusCode? httpStatusCode = null;

                    try
                    {
                        var httpsServiceRequest = WebRequest.CreateHttp(_httpsServiceUri);
                        httpsServiceRequest.Method = "POST";
                        httpsServiceRequest.ContentType = "application/octet-stream";
                        httpsServiceRequest.Timeout = millisecondsTimeout;
                        httpsServiceRequest.ReadWriteTimeout = millisecondsTimeout;
                        httpsServiceRequest.Headers.Add("Authorization", _httpsSharedAccessSignature);

                        if (!string.IsNullOrEmpty(sessionId))
                        {
                            // The partition key goes in the BrokerProperties header as JSON. For
                            // example, sessionId "dev1" gives {"PartitionKey":"dev1"}.
                            httpsServiceRequest.Headers.Add("BrokerProperties", string.Format("{{\"PartitionKey\":\"{0}\"}}", sessionId));
                        }

                        if (properties != null && properties.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> kv in properties)
                            {
                                // Each user property is sent as a plain HTTP header with the same
                                // name and value.
                                httpsServiceRequest.Headers.Add(kv.Key, kv.Value);
                            }
                        }

                        // send data to eventhub
                        if (data != null)
                        {
                            // The body is written only when data is non-null; null posts an empty
                            // body.
                            using (var writer = new BinaryWriter(await httpsServiceRequest.GetRequestStreamAsync()))
                            {
                                writer.Write(data);
                            }
                        }

                        // response to http request
                        var httpsServiceResponse = httpsServiceRequest.GetResponseAsync().Result;

                        if (httpsServiceResponse != null)
                        {
                            if (httpsServiceResponse is HttpWebResponse)
                            {
                                httpStatusCode = (httpsServiceResponse as HttpWebResponse).StatusCode;
                            }

                            httpsServiceResponse.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Blocking on GetResponseAsync().Result wraps failures in
                        // AggregateException, while the awaited request-stream call throws
                        // WebException directly. Both shapes are searched for a WebException.
                        WebException webEx = null;

                        if (ex is WebException)
                        {
                            webEx = (ex as WebException);
                        }
                        else if (ex is AggregateException)
                        {
                            webEx = (ex as AggregateException).InnerExceptions.FirstOrDefault((ie) => ie is WebException) as WebException;
                        }

                        // Error statuses such as 4xx or 5xx arrive as a WebException carrying the
                        // response, so the status is read from there. Failures with no response,
                        // such as DNS errors or timeouts, leave httpStatusCode null.
                        if (webEx != null && webEx.Response != null)
                        {
                            if (webEx.Response is HttpWebResponse)
                            {
                                httpStatusCode = (webEx.Response as HttpWebResponse).StatusCode;
                            }

                            webEx.Response.Dispose();
                        }
                    }

                    // Only 201 Created counts as success.
                    result = (httpStatusCode == HttpStatusCode.Created);

                    // should we retry again?
                    var shouldRetry = !result && retryCount < 2 && httpStatusCode.HasValue &&
                        !((httpStatusCode >= HttpStatusCode.BadRequest && httpStatusCode < HttpStatusCode.InternalServerError) ||
                        httpStatusCode == HttpStatusCode.Unused || httpStatusCode == HttpStatusCode.NotImplemented || httpStatusCode == HttpStatusCode.HttpVersionNotSupported);

                    // A retry happens only when a status came back that is not 4xx, 306, 501 or
                    // 505, and fewer than two retries have been made; a failure with no status is
                    // not retried. Trace with 503 every time: attempt 1 sets retryCount to 1 after
                    // 5 s, attempt 2 sets it to 2, and attempt 3 fails the retryCount < 2 test and
                    // breaks. That makes three attempts and 10 s of delay.
                    if (shouldRetry)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(5));

                        retryCount++;
                    }
                    else
                    {
                        break;
                    }

                } while (retryCount < 3 && !result);
            }

            // The result is returned through a task that is already completed.
            sendTask.SetResult(result);

            return await sendTask.Task;
        }

        /// <summary>
        /// Close Event Hub client.
        /// </summary>
        public async Task CloseAsync()
        {
            var closingTask = new TaskCompletionSource<object>();

            try
            {
                // Does nothing in Http mode or when the state is already Closed or Closing. The
                // latter makes the nested CloseAsync calls from the Closed handlers return at
                // once.
                if (_mode == EventHubClientMode.Amqp && _amqpState != AmqpState.Closed && _amqpState != AmqpState.Closing)
                {
                    // Teardown runs link, then session, then connection, so each child closes
                    // before its parent. Each field is nulled as it is closed.
                    _amqpState = AmqpState.Closing;

                    // close link
                    if (_sender != null)
                    {
                        // The Closing state keeps the Closed handlers from taking a deliberate
                        // close for a dropped connection, so they do not reconnect.
                        _sender.Close(TimeSpan.FromMilliseconds(60000), null);
                        _sender = null;
                    }

                    // close session
                    if (_session != null)
                    {
                        // Each close call blocks for up to 60 s.
                        _session.Close(TimeSpan.FromMilliseconds(60000), null);
                        _session = null;
                    }

                    // close connection
                    if (_connection != null)
                    {
                        _connection.Close(TimeSpan.FromMilliseconds(60000), null);
                        _connection = null;
                    }

                    // Returning to Closed lets the next ConnectAsync open a fresh connection.
                    _amqpState = AmqpState.Closed;
                }

                closingTask.SetResult(null);
            }
            catch (Exception ex)
            {
                // Close exceptions are swallowed, so callers, Dispose included, never see them.
                closingTask.SetResult(null);
            }

            await closingTask.Task;
        }

        public void Dispose()
        {
            // Blocks the calling thread until the AMQP objects are closed.
            CloseAsync().Wait();
        }

        static string GenerateSharedAccessSignatureToken(Uri serviceUri, string keyName, string key, DateTime tokenExpiry)
        {
            // Expiry is whole seconds since the Unix epoch. For example, one day after the epoch
            // gives se=86400.
            TimeSpan sinceEpoch = tokenExpiry - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var expiry = Convert.ToInt32(sinceEpoch.TotalSeconds);

            // The token's resource is only the escaped host, not the hub path, so it covers the
            // whole namespace.
            var encodedUri = Uri.EscapeDataString(serviceUri.Host);
            // The signed text is the escaped host, a newline, then the expiry.
            var stringToSign = string.Format("{0}\n{1}", encodedUri, expiry);

            // The key's ASCII bytes are the HMAC-SHA256 key.
            var hmac = new HMACSHA256(Encoding.ASCII.GetBytes(key));
            var signature = hmac.ComputeHash(Encoding.ASCII.GetBytes(stringToSign));

            var hash = Convert.ToBase64String(signature);
            // The Base64 signature is URL-escaped because it can contain '+', '/' and '='.
            var token = string.Format("SharedAccessSignature sr={0}&sig={1}&se={2}&skn={3}",
                encodedUri, Uri.EscapeDataString(hash), expiry, keyName);
            return token;
        }
    }
}
