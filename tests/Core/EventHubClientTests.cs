using System.Collections.Generic;
using EventHub;
using Tests.Support;
using Xunit;

namespace Tests.Core
{
    public class EventHubClientTests
    {
        /// <summary>
        /// Points the client at the fake server. The trailing slash of BaseAddress is trimmed so
        /// that the client's "/fcd/messages" path is not joined with a double slash.
        /// </summary>
        private class LocalSettings : IEventHubClientSettings
        {
            public string Address;
            public string ServiceNamespace { get { return "local"; } }
            public string HttpsServiceAddress { get { return Address.TrimEnd('/'); } }
            public string SenderKeyName { get { return "Sender"; } }
            public string SenderKey { get { return "key"; } }
            public string EventHubPath { get { return "fcd"; } }
            public string MessageGroup { get { return "spd"; } }
            public EventHubClientMode Mode { get { return EventHubClientMode.Http; } }
        }

        [Fact]
        public async System.Threading.Tasks.Task BatchIsPostedAndCreatedMeansAccepted()
        {
            using var server = new FakeServer(r => (201, ""));
            var client = new EventHubClient(new LocalSettings { Address = server.BaseAddress });
            await client.ConnectAsync();

            var sent = await client.SendAsync("device-1", new Dictionary<string, string> { { "Version", "\"1\"" } }, new byte[] { 1, 2, 3 });

            Assert.True(sent);
            var request = Assert.Single(server.Requests);
            Assert.Equal("POST", request.Method);
            Assert.Equal("/fcd/messages", request.Path);
            Assert.Equal(new byte[] { 1, 2, 3 }, request.Bytes);
            // The signed resource is expected to be the host alone, without the port or the path.
            Assert.StartsWith("SharedAccessSignature sr=127.0.0.1&sig=", request.Headers["Authorization"]);
            // The first argument of SendAsync becomes the partition key in the BrokerProperties
            // JSON.
            Assert.Equal("{\"PartitionKey\":\"device-1\"}", request.Headers["BrokerProperties"]);
            // Property values go out as header values exactly as given, quotes included.
            Assert.Equal("\"1\"", request.Headers["Version"]);
        }

        [Fact]
        public async System.Threading.Tasks.Task ServerErrorIsTriedThreeTimesClientErrorOnce()
        {
            // A 5xx status counts as transient: three attempts, then false.
            using var failing = new FakeServer(r => (503, ""));
            Assert.False(await new EventHubClient(new LocalSettings { Address = failing.BaseAddress }).SendAsync(null, null, new byte[] { 1 }));
            Assert.Equal(3, failing.Requests.Count);

            // A 4xx status is final: one attempt, then false.
            using var refusing = new FakeServer(r => (401, ""));
            Assert.False(await new EventHubClient(new LocalSettings { Address = refusing.BaseAddress }).SendAsync(null, null, new byte[] { 1 }));
            Assert.Single(refusing.Requests);
        }
    }
}
