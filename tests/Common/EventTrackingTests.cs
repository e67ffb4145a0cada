using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using CommonServices;
using Model;
using Newtonsoft.Json.Linq;
using Tests.Support;
using Xunit;

namespace Tests.Common
{
    public class EventTrackingTests
    {
        [Fact]
        public void ScreenAndSessionEventsArePostedToTrack()
        {
            using var server = new FakeServer(r => (200, ""));
            // The base address is a private static field, read when the client is made: no public setting exists.
            var url = typeof(InfinarioApiHttpClient).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static);
            // The address is restored in finally, so later clients get the real one even if the
            // constructor throws.
            var saved = url.GetValue(null);
            url.SetValue(null, server.BaseAddress);
            InfinarioTrackingAgent agent;
            try { agent = new InfinarioTrackingAgent(new FakeDevice()); }
            finally { url.SetValue(null, saved); }

            agent.StartSession(null);
            agent.SetScreen(AppScreen.MainActivity);
            agent.KeepSessionAlive();   // sends nothing

            // Sending is fire and forget.
            Assert.True(SpinWait.SpinUntil(() => { lock (server.Requests) return server.Requests.Count == 2; }, 10000));
            // Once the count reaches two, this pause gives a stray third request time to arrive so
            // the exact count below can catch it.
            Thread.Sleep(100);
            Assert.Equal(2, server.Requests.Count);
            Assert.All(server.Requests, r => Assert.Equal("/track", r.Path));
            Assert.All(server.Requests, r => Assert.StartsWith("application/json", r.Headers["Content-Type"]));
            // Sorting by type fixes the order whatever order the requests arrived in: "nav_to"
            // comes before "session_start".
            var events = server.Requests.Select(r => JObject.Parse(r.Body)).OrderBy(e => (string)e["type"]).ToList();

            Assert.Equal("nav_to", (string)events[0]["type"]);
            Assert.Equal("main", (string)events[0]["properties"]["screen"]);
            Assert.Equal("dev-1", (string)events[0]["customer_ids"]["registered"]);
            // The timestamp is in Unix seconds. It may be up to a minute old or one second ahead,
            // to allow for rounding.
            Assert.InRange(long.Parse((string)events[0]["timestamp"]), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
            Assert.Equal("session_start", (string)events[1]["type"]);
            Assert.Null(events[1]["properties"]);
        }
    }
}
