// Stand-in for Google Play services Analytics and the advertising id (Xamarin.GooglePlayServices.Analytics,
// .Ads): Android.Gms.Analytics, Android.Gms.Analytics.Ecommerce and Android.Gms.Ads.Identifier. A hit
// builder hands back the values it was given under the names of its setters; the tracker sends nothing.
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

	/// <summary>Nothing leaves the device.</summary>
	public class Tracker : Java.Lang.Object
	{
		internal Tracker(string trackingId)
		{
		}

		public void EnableAutoActivityTracking(bool enabled) { }
		public void EnableExceptionReporting(bool enable) { }
		public void EnableAdvertisingIdCollection(bool enabled) { }

		/// <summary>
		/// The value is dropped here; the Analytics tracker keeps it and sends it with every later
		/// hit.
		/// </summary>
		public void Set(string key, string value)
		{
		}

		public void SetScreenName(string screenName)
		{
		}

		public void Send(IDictionary<string, string> @params)
		{
		}
	}

	/// <summary>The hit builders; each Build gives the values it was given, named after their setters.</summary>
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
						hit["Product" + (i + 1) + field.Key] = field.Value;
				if (productAction != null)
					foreach (var field in productAction.Fields)
						hit[field.Key] = field.Value;
				return hit;
			}
		}

		public class EventBuilder : HitBuilder
		{
			public EventBuilder()
			{
			}

			public EventBuilder(string category, string action) : this()
			{
				SetCategory(category);
				SetAction(action);
			}

			public EventBuilder SetCategory(string category) { Params["Category"] = category; return this; }
			public EventBuilder SetAction(string action) { Params["Action"] = action; return this; }
			public EventBuilder SetLabel(string label) { Params["Label"] = label; return this; }
			public EventBuilder SetNonInteraction(bool nonInteraction) { Params["NonInteraction"] = nonInteraction.ToString(); return this; }
			public EventBuilder AddProduct(Product product) { AddProductTo(product); return this; }
			public EventBuilder SetProductAction(ProductAction action) { SetProductActionTo(action); return this; }
		}

		public class ScreenViewBuilder : HitBuilder
		{
			public ScreenViewBuilder SetNewSession() { Params["NewSession"] = bool.TrueString; return this; }
		}

		public class TimingBuilder : HitBuilder
		{
			public TimingBuilder(string category, string variable, long value)
			{
				Params["Category"] = category;
				Params["Variable"] = variable;
				Params["Value"] = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		public class ExceptionBuilder : HitBuilder
		{
			public ExceptionBuilder SetDescription(string description) { Params["Description"] = description; return this; }
		}
	}
}

namespace Android.Gms.Analytics.Ecommerce
{
	public class Product : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public Product SetName(string value) { Fields["Name"] = value; return this; }
		public Product SetId(string value) { Fields["Id"] = value; return this; }
		public Product SetQuantity(int value) { Fields["Quantity"] = value.ToString(CultureInfo.InvariantCulture); return this; }
		public Product SetPrice(double value) { Fields["Price"] = value.ToString(CultureInfo.InvariantCulture); return this; }
	}

	public class ProductAction : Java.Lang.Object
	{
		public const string ActionPurchase = "purchase";

		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public ProductAction(string action)
		{
			Fields["ProductAction"] = action;
		}

		public ProductAction SetTransactionId(string value) { Fields["TransactionId"] = value; return this; }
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
			// The id comes at once and never throws; the Play services call must not run on the
			// main thread and throws when the services are missing.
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
