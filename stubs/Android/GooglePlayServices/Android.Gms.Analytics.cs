// Stand-in for Google Play services Analytics and the advertising id (Xamarin.GooglePlayServices.Analytics,
// .Ads): Android.Gms.Analytics, Android.Gms.Analytics.Ecommerce and Android.Gms.Ads.Identifier. The
// tracker records the hits it is sent (in the Measurement Protocol's parameters) and sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Gms.Analytics.Ecommerce;

namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
		private static readonly GoogleAnalytics instance = new GoogleAnalytics();

		private GoogleAnalytics()
		{
		}

		public static GoogleAnalytics GetInstance(Context context)
		{
			return instance;
		}

		public Tracker NewTracker(string trackingId)
		{
			return new Tracker(trackingId);
		}
	}

	/// <summary>Keeps its fields and records each hit with them; nothing leaves the device.</summary>
	public class Tracker : Java.Lang.Object
	{
		private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		private readonly List<IDictionary<string, string>> hits = new List<IDictionary<string, string>>();

		internal Tracker(string trackingId)
		{
			fields["&tid"] = trackingId;
		}

		internal bool AutoActivityTracking, ExceptionReporting, AdvertisingIdCollection;

		internal IList<IDictionary<string, string>> Hits
		{
			get { lock (hits) return hits.ToArray(); }
		}

		public void EnableAutoActivityTracking(bool enabled) { AutoActivityTracking = enabled; }
		public void EnableExceptionReporting(bool enable) { ExceptionReporting = enable; }
		public void EnableAdvertisingIdCollection(bool enabled) { AdvertisingIdCollection = enabled; }

		public void Set(string key, string value)
		{
			lock (fields) fields[key] = value;
		}

		public void SetScreenName(string screenName)
		{
			Set("&cd", screenName);
		}

		public void Send(IDictionary<string, string> @params)
		{
			var hit = new Dictionary<string, string>();
			lock (fields)
			{
				foreach (var field in fields)
					hit[field.Key] = field.Value;
			}
			foreach (var param in @params)
				hit[param.Key] = param.Value;
			lock (hits) hits.Add(hit);
		}
	}

	/// <summary>The hit builders; each Build gives the hit's Measurement Protocol parameters.</summary>
	public class HitBuilders : Java.Lang.Object
	{
		private HitBuilders()
		{
		}

		public class HitBuilder : Java.Lang.Object
		{
			private protected readonly Dictionary<string, string> Params = new Dictionary<string, string>();
			private readonly List<Product> products = new List<Product>();
			private ProductAction productAction;

			private protected HitBuilder(string hitType)
			{
				Params["&t"] = hitType;
			}

			private protected void AddProductTo(Product product)
			{
				products.Add(product);
			}

			private protected void SetProductActionTo(ProductAction action)
			{
				productAction = action;
			}

			public IDictionary<string, string> Build()
			{
				var hit = new Dictionary<string, string>(Params);
				for (int i = 0; i < products.Count; i++)
					foreach (var field in products[i].Fields)
						hit["&pr" + (i + 1) + field.Key] = field.Value;
				if (productAction != null)
					foreach (var field in productAction.Fields)
						hit[field.Key] = field.Value;
				return hit;
			}
		}

		public class EventBuilder : HitBuilder
		{
			public EventBuilder() : base("event")
			{
			}

			public EventBuilder(string category, string action) : this()
			{
				SetCategory(category);
				SetAction(action);
			}

			public EventBuilder SetCategory(string category) { Params["&ec"] = category; return this; }
			public EventBuilder SetAction(string action) { Params["&ea"] = action; return this; }
			public EventBuilder SetLabel(string label) { Params["&el"] = label; return this; }
			public EventBuilder SetNonInteraction(bool nonInteraction) { Params["&ni"] = nonInteraction ? "1" : "0"; return this; }
			public EventBuilder AddProduct(Product product) { AddProductTo(product); return this; }
			public EventBuilder SetProductAction(ProductAction action) { SetProductActionTo(action); return this; }
		}

		public class ScreenViewBuilder : HitBuilder
		{
			public ScreenViewBuilder() : base("screenview")
			{
			}

			public ScreenViewBuilder SetNewSession() { Params["&sc"] = "start"; return this; }
		}

		public class TimingBuilder : HitBuilder
		{
			public TimingBuilder(string category, string variable, long value) : base("timing")
			{
				Params["&utc"] = category;
				Params["&utv"] = variable;
				Params["&utt"] = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		public class ExceptionBuilder : HitBuilder
		{
			public ExceptionBuilder() : base("exception")
			{
			}

			public ExceptionBuilder SetDescription(string description) { Params["&exd"] = description; return this; }
		}
	}
}

namespace Android.Gms.Analytics.Ecommerce
{
	public class Product : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public Product SetName(string value) { Fields["nm"] = value; return this; }
		public Product SetId(string value) { Fields["id"] = value; return this; }
		public Product SetQuantity(int value) { Fields["qt"] = value.ToString(CultureInfo.InvariantCulture); return this; }
		public Product SetPrice(double value) { Fields["pr"] = value.ToString(CultureInfo.InvariantCulture); return this; }
	}

	public class ProductAction : Java.Lang.Object
	{
		public const string ActionPurchase = "purchase";

		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public ProductAction(string action)
		{
			Fields["&pa"] = action;
		}

		public ProductAction SetTransactionId(string value) { Fields["&ti"] = value; return this; }
	}
}

namespace Android.Gms.Ads.Identifier
{
	/// <summary>The stand-in device's advertising id: a fixed id made from the host's name.</summary>
	public class AdvertisingIdClient : Java.Lang.Object
	{
		private AdvertisingIdClient()
		{
		}

		public static Info GetAdvertisingIdInfo(Context context)
		{
			var hash = SHA256.HashData(Encoding.UTF8.GetBytes("advertising-id:" + Environment.MachineName));
			return new Info(new Guid(hash.AsSpan(0, 16)).ToString());
		}

		public sealed class Info : Java.Lang.Object
		{
			internal Info(string id)
			{
				Id = id;
			}

			public string Id { get; }
		}
	}
}
