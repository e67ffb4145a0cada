/*
 * Decides whether the user has premium access and runs the Google Play purchase flow on Android.
 * Premium status comes from three sources, in order: a locally stored trial expiry, a cached
 * purchase check that stays valid for a day, and a live query of the billing service through
 * RestorePurchasesAsync. The results are written to the SecurePreferences store and to static
 * fields, so every instance of the manager shares them. Purchases follow a fixed order: BuyProduct
 * starts the flow, HandleActivityResult takes PurchaseProcessingSemaphore, and exactly one
 * billing-handler callback (OnProductPurchased or an error handler) releases it. Server
 * registration calls go through inAppService, with registrationSemaphore allowing only one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidServices;
using CommonServices;
using Contracts;
using Model;
using SpeedcamApp.AndroidComponents;
using Utils;
using Xamarin.InAppBilling;
using Activity = Android.App.Activity;

namespace A
{
	/// <summary>
	/// The billing connection, premium flags, active product id and the semaphores are static, so a
	/// new instance created for another Activity sees the state already loaded. Only storage, the
	/// logger and the last price belong to each instance.
	/// </summary>
	internal class InAppPurchaseManager
	{
		/// <summary>
		/// ConnectAsync decrypts this value with XO.I() and passes it to the billing connection.
		/// </summary>
		private readonly string encodedPublicKey = XF.K(13326);

		private Activity activity;

		private ILoggingService logger;

		private InAppService inAppService;

		private SecurePreferences storage;

		private UserSettingsManager userSettings;

		private static string activeProductId;

		private string deviceId;

		/// <summary>
		/// This connection is shared by every instance, and Disconnect resets it to null. Callers
		/// check Connected and BillingHandler before they use it.
		/// </summary>
		private static InAppBillingServiceConnection billingConnection;

		/// <summary>
		/// Once this is true, the Is*Async methods return the cached flags without loading again.
		/// LoadPremiumStateAsync, StartTrialAsync, OnProductPurchased and ConsumeSubscriptionAsync
		/// set it.
		/// </summary>
		private static bool premiumStateLoaded;

		private static bool isPremium;

		private static bool isTrialActive;

		public static string NoAdsProductId = XF.K(8515);

		public static string PassProductId = XF.K(8486);

		public static string MediapassProductId = XF.K(8447);

		public static string DoublePassProductId = XF.K(8400);

		public static string SubscriptionProductId = XF.K(8383);

		private double lastPrice;

		private string lastCurrency;

		/// <summary>
		/// The purchase flow holds this semaphore from HandleActivityResult until one billing
		/// callback releases it. It is created once, by the first instance, and is exposed publicly
		/// so other code can wait for a purchase to finish.
		/// </summary>
		private static SemaphoreSlim purchaseProcessingSemaphore;

		/// <summary>
		/// ConnectAsync takes this semaphore and holds it until a connection callback fires, so
		/// only one Connect call is in flight at a time.
		/// </summary>
		private static SemaphoreSlim connectionSemaphore = new SemaphoreSlim(1);

		/// <summary>
		/// This semaphore ensures only one LoadPremiumStateAsync does the load. Callers that wait
		/// behind it find premiumStateLoaded already set and return at once.
		/// </summary>
		private static SemaphoreSlim premiumStateSemaphore = new SemaphoreSlim(1);

		/// <summary>
		/// Every inAppService registration call runs under this semaphore so the server calls never
		/// overlap.
		/// </summary>
		private static SemaphoreSlim registrationSemaphore = new SemaphoreSlim(1);

		public static SemaphoreSlim PurchaseProcessingSemaphore 
		{
			get
			{
				return purchaseProcessingSemaphore;
			}
			private set
			{
				purchaseProcessingSemaphore = value;
			}
		}

		private bool billingNotSupported;

		public bool BillingNotSupported
		{
			get
			{
				return billingNotSupported;
			}
			private set
			{
				billingNotSupported = value;
			}
		}

		/// <summary>
		/// The handlers for a failed purchase or a buy error raise this event with the billing
		/// response code.
		/// </summary>
		public event PurchaseErrorHandler PurchaseError;

		public event InAppBillingHandler.OnProductPurchasedDelegate ProductPurchased;

		public InAppPurchaseManager(Activity activity, ILoggingService logger, IDeviceInfoService deviceInfoService, UserSettingsManager userSettings)
		{
			this.activity = activity;
			this.logger = logger;
			this.userSettings = userSettings;
			// The store is opened with a password built from XO.I() plus the device id, so the
			// entries can only be read with the same device id.
			storage = new SecurePreferences(activity, XF.K(8515), XO.I() + deviceInfoService.DeviceID);
			inAppService = new InAppService(logger, deviceInfoService);
			deviceId = deviceInfoService.DeviceID;
			// The static semaphore is created only if it is null, so instances created later reuse
			// the one a purchase may already hold.
			if (PurchaseProcessingSemaphore == null)
			{
				PurchaseProcessingSemaphore = new SemaphoreSlim(1);
			}
		}

		/// <summary>
		/// Resolves to true when an existing connection is still connected, or when the new
		/// connection raises OnConnected. It resolves to false on OnInAppBillingError or
		/// OnDisconnected. The TaskCompletionSource links the event callbacks to the awaiting
		/// caller.
		/// </summary>
		private async Task<bool> ConnectAsync()
		{
			// The semaphore is not released when this method returns. The callback that completes
			// the connection releases it, so a second caller waits until the first attempt has
			// settled.
			await connectionSemaphore.WaitAsync();
			if (billingConnection != null && billingConnection.Connected)
			{
				connectionSemaphore.Release();
				return true;
			}
			var connectionResult = new TaskCompletionSource<bool>();
			// Each attempt replaces the static connection, so a connection that is no longer
			// connected is dropped here.
			billingConnection = new InAppBillingServiceConnection(activity, SecurePreferences.Decrypt(encodedPublicKey, XO.I()));
			InAppBillingServiceConnection.OnConnectedDelegate onConnected = null;
			InAppBillingServiceConnection.OnInAppBillingErrorDelegate onError = null;
			InAppBillingServiceConnection.OnDisconnectedDelegate onDisconnected = null;
			onConnected = () =>
			{
				// The purchase and error handlers are attached only after a successful connect,
				// because BillingHandler is used through the connection.
				billingConnection.BillingHandler.QueryInventoryError += OnQueryInventoryError;
				billingConnection.BillingHandler.InAppBillingProcesingError += OnInAppBillingProcessingError;
				billingConnection.BillingHandler.OnProductPurchased += OnProductPurchased;
				billingConnection.BillingHandler.OnUserCanceled += OnUserCanceled;
				billingConnection.BillingHandler.OnPurchaseFailedValidation += OnPurchaseFailedValidation;
				billingConnection.BillingHandler.BuyProductError += OnBuyProductError;
				billingConnection.BillingHandler.OnProductPurchasedError += OnProductPurchasedError;
				// Each callback detaches all three connection handlers, so only the first event to
				// fire completes the task and releases the semaphore.
				billingConnection.OnConnected -= onConnected;
				billingConnection.OnInAppBillingError -= onError;
				billingConnection.OnDisconnected -= onDisconnected;
				connectionSemaphore.Release();
				connectionResult.TrySetResult(true);
			};
			onError = (errorType, message) =>
			{
				// This flag stays set for the object's lifetime, so callers can tell an
				// unsupported device apart from a temporary failure.
				if (errorType == InAppBillingErrorType.BillingNotSupported)
				{
					BillingNotSupported = true;
				}
				logger.Error(XF.K(23665) + errorType + XF.K(4682) + message, null);
				billingConnection.OnConnected -= onConnected;
				billingConnection.OnInAppBillingError -= onError;
				billingConnection.OnDisconnected -= onDisconnected;
				connectionSemaphore.Release();
				connectionResult.TrySetResult(false);
			};
			onDisconnected = () =>
			{
				billingConnection.OnConnected -= onConnected;
				billingConnection.OnInAppBillingError -= onError;
				billingConnection.OnDisconnected -= onDisconnected;
				connectionSemaphore.Release();
				connectionResult.TrySetResult(false);
			};
			billingConnection.OnConnected += onConnected;
			billingConnection.OnInAppBillingError += onError;
			billingConnection.OnDisconnected += onDisconnected;
			billingConnection.Connect();
			// Waits for one of the three callbacks; there is no timeout in this method.
			return await connectionResult.Task;
		}

		private void OnQueryInventoryError(int responseCode, Bundle skuDetails)
		{
			logger.Error(XF.K(12888) + responseCode, null);
		}

		/// <summary>
		/// The first call triggers the load and logs how many milliseconds it took. Later calls
		/// return the cached static flag.
		/// </summary>
		public async Task<bool> IsPremiumAsync()
		{
			if (!premiumStateLoaded)
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				await LoadPremiumStateAsync();
				stopwatch.Stop();
				logger.Debug(XF.K(23722) + stopwatch.ElapsedMilliseconds);
			}
			return isPremium;
		}

		public async Task<bool> IsTrialActiveAsync()
		{
			if (!premiumStateLoaded)
			{
				await LoadPremiumStateAsync();
			}
			return isTrialActive;
		}

		public async Task<bool> IsTrialExpiredAsync()
		{
			if (!premiumStateLoaded)
			{
				await LoadPremiumStateAsync();
			}
			DateTime? trialExpiration = GetTrialExpirationDate();
			// A trial whose expiry date is today still counts as active, because the check is
			// strictly less than today's UTC date. When no date is stored, the trial counts as
			// expired once the state has loaded.
			return premiumStateLoaded && (!trialExpiration.HasValue || trialExpiration.Value < DateTime.UtcNow.Date);
		}

		public async Task<bool> HasExpiredPurchaseAsync()
		{
			if (!premiumStateLoaded)
			{
				await LoadPremiumStateAsync();
			}
			// Reports an expired purchase only when the user is not premium but a token is stored
			// under XF.K(23771). RestorePurchasesAsync and OnProductPurchased write that token,
			// and ConsumeSubscriptionAsync clears it.
			if (premiumStateLoaded && !isPremium)
			{
				return !string.IsNullOrEmpty(storage.GetString(XF.K(23771)));
			}
			return false;
		}

		public async Task<bool> HasPurchaseTokenAsync()
		{
			if (!premiumStateLoaded)
			{
				await LoadPremiumStateAsync();
			}
			return !string.IsNullOrEmpty(storage.GetString(XF.K(23771)));
		}

		/// <summary>
		/// Reads the stored date directly, without loading the premium state. It returns null when
		/// no date is stored, and ParseExact throws if the stored text does not match the
		/// XF.K(12936) format.
		/// </summary>
		public DateTime? GetTrialExpirationDate()
		{
			string text = storage.GetString(XF.K(12931));
			if (!string.IsNullOrEmpty(text))
			{
				return DateTime.ParseExact(text, XF.K(12936), CultureInfo.InvariantCulture);
			}
			return null;
		}

		public async Task<string> GetActiveProductIdAsync()
		{
			if (!premiumStateLoaded)
			{
				await LoadPremiumStateAsync();
			}
			return activeProductId;
		}

		/// <summary>
		/// Decides premium state in three stages, and each stage can finish early. The first syncs
		/// a stored trial with the server once. The second honours a trial date that has not
		/// expired. The last uses a purchase check less than a day old, or otherwise queries the
		/// billing service. If an exception is caught, premiumStateLoaded stays false, so the next
		/// caller tries again.
		/// </summary>
		private async Task LoadPremiumStateAsync()
		{
			// ConfigureAwait(false) lets the rest of the load run off the UI thread.
			await premiumStateSemaphore.WaitAsync().ConfigureAwait(false);
			if (premiumStateLoaded)
			{
				premiumStateSemaphore.Release();
				return;
			}
			SpeedcamApp.LogHelper.Debug(XF.K(23776));
			string trialExpiration = storage.GetString(XF.K(12931));
			string trialSyncDate = storage.GetString(XF.K(23835));
			// The trial registration runs only when a trial date exists but the sync date under
			// XF.K(23835) is empty. A successful sync with an expiry date writes both dates, so
			// this call happens once.
			if (!string.IsNullOrEmpty(trialExpiration) && string.IsNullOrEmpty(trialSyncDate))
			{
				await registrationSemaphore.WaitAsync().ConfigureAwait(false);
				try
				{
					try
					{
						PremiumStateResult result = await inAppService.RegisterPurchase(InAppPurchaseType.TrialInApp, deviceId, string.Empty);
						if (result != null)
						{
							if (result.ExpirationDate.HasValue)
							{
								storage.PutValue(XF.K(12931), result.ExpirationDate.Value.ToString(XF.K(12936)));
								storage.PutValue(XF.K(23835), DateTime.UtcNow.ToString(XF.K(12936)));
							}
							if (result.IsPremium)
							{
								userSettings.SpeedcamsMode = SpeedcamsMode.All;
								premiumStateLoaded = true;
								isPremium = true;
								isTrialActive = true;
								// This early return is outside the outer try/finally, so the
								// semaphore is released by hand here. Without it, every later load
								// would wait forever.
								premiumStateSemaphore.Release();
								return;
							}
						}
					}
					catch
					{
					}
				}
				finally
				{
					registrationSemaphore.Release();
				}
			}
			// The value is read again because the server sync above may have replaced the trial
			// expiry.
			trialExpiration = storage.GetString(XF.K(12931));
			DateTime? trialExpirationDate = null;
			if (!string.IsNullOrEmpty(trialExpiration))
			{
				trialExpirationDate = DateTime.ParseExact(trialExpiration, XF.K(12936), CultureInfo.InvariantCulture);
				// For example, an expiry of the 10th checked on the 10th at 23:00 UTC is still
				// active, because the comparison uses today's date with no time.
				if (trialExpirationDate >= DateTime.UtcNow.Date)
				{
					premiumStateLoaded = true;
					isPremium = true;
					isTrialActive = true;
					premiumStateSemaphore.Release();
					return;
				}
				// Once a trial has expired, the mode drops to Free before purchases are checked. A
				// purchase found later raises it again.
				userSettings.SpeedcamsMode = SpeedcamsMode.Free;
			}
			try
			{
				try
				{
					string lastRegistration = storage.GetString(XF.K(23840));
					string lastPurchaseCheck = storage.GetString(XF.K(23845));
					DateTime? lastPurchaseCheckDate = null;
					if (!string.IsNullOrEmpty(lastPurchaseCheck))
					{
						lastPurchaseCheckDate = DateTime.ParseExact(lastPurchaseCheck, XF.K(12936), CultureInfo.InvariantCulture);
					}
					// The cached result is used only when the last purchase check is under a day
					// old and a registration date exists. For example, a check at 10:00 yesterday
					// with now at 09:00 gives 10:00 today, which is not earlier than now, so the
					// cache is used.
					if (!string.IsNullOrEmpty(lastPurchaseCheck) && !(lastPurchaseCheckDate.Value.AddDays(1.0) < DateTime.UtcNow) && !string.IsNullOrEmpty(lastRegistration))
					{
						premiumStateLoaded = true;
						string premiumExpiration = storage.GetString(XF.K(24107));
						if (string.IsNullOrEmpty(premiumExpiration))
						{
							isPremium = false;
						}
						else
						{
							DateTime premiumExpirationDate = DateTime.ParseExact(premiumExpiration, XF.K(12936), CultureInfo.InvariantCulture);
							activeProductId = storage.GetString(XF.K(1));
							isPremium = premiumExpirationDate > DateTime.UtcNow;
						}
						// This return is inside the try, so the finally below releases the
						// semaphore.
						return;
					}
					bool connected;
					if (billingConnection != null && billingConnection.Connected)
					{
						if (billingConnection.BillingHandler == null)
						{
							logger.Warn(XF.K(23850));
						}
						// A live connection whose BillingHandler is null is treated as not
						// connected.
						connected = billingConnection.BillingHandler != null;
					}
					else
					{
						connected = await ConnectAsync();
					}
					if (connected)
					{
						await RestorePurchasesAsync();
					}
					else
					{
						logger.Error(XF.K(23996), null);
						SpeedcamApp.LogHelper.Debug(XF.K(23996));
						// A failed connection still marks the state as loaded, as not premium, so
						// callers stop retrying until something else changes the flags.
						premiumStateLoaded = true;
						isPremium = false;
					}
				}
				catch (Exception exception)
				{
					// Exceptions from the restore end up here, for example one from
					// SingleOrDefault. premiumStateLoaded is not set, so the next IsPremiumAsync
					// retries.
					Android.Util.Log.Debug(XF.K(24112), exception.ToString());
				}
			}
			finally
			{
				premiumStateSemaphore.Release();
			}
		}

		/// <summary>
		/// Picks at most one owned purchase, in priority order (subscription, then any pass, then
		/// no-ads), and registers it with the server if needed. It then stores it locally with a
		/// 10-day cache expiry. When nothing is owned, it clears the stored product, expiry and
		/// registration entries and sets the mode to Free.
		/// </summary>
		private async Task RestorePurchasesAsync()
		{
			SpeedcamApp.LogHelper.Debug(XF.K(24135));
			if (billingConnection == null || !billingConnection.Connected)
			{
				throw new InvalidOperationException(XF.K(12939));
			}
			IList<Purchase> productPurchases = billingConnection.BillingHandler.GetPurchases(XF.K(24202));
			IList<Purchase> subscriptionPurchases = billingConnection.BillingHandler.GetPurchases(XF.K(24211));
			// The check time is saved before the purchases are examined, so the one-day cache in
			// LoadPremiumStateAsync starts even if later steps fail.
			storage.PutValue(XF.K(23845), DateTime.UtcNow.ToString(XF.K(12936)));
			// SingleOrDefault throws when two entries match, while passes use FirstOrDefault, so
			// several pass purchases are tolerated.
			Purchase noAdsPurchase = productPurchases.SingleOrDefault(IsActiveNoAdsPurchase);
			Purchase passPurchase = productPurchases.FirstOrDefault(IsActivePassPurchase);
			Purchase subscriptionPurchase = subscriptionPurchases.SingleOrDefault(IsActiveSubscriptionPurchase);
			Purchase activePurchase = null;
			if (subscriptionPurchase != null)
			{
				activePurchase = subscriptionPurchase;
			}
			else if (passPurchase != null)
			{
				activePurchase = passPurchase;
			}
			else if (noAdsPurchase != null)
			{
				activePurchase = noAdsPurchase;
			}
			if (activePurchase != null)
			{
				SpeedcamApp.LogHelper.Debug(XF.K(24222) + activePurchase.ProductId);
				// If no product id is stored, the client is registered with the token. If a
				// product id exists but no registration date, the purchase itself is registered
				// only when the XF.K(24556) entry is present, and the client otherwise.
				// Registration failures are logged, and the purchase is still applied below.
				if (string.IsNullOrEmpty(storage.GetString(XF.K(1))))
				{
					await registrationSemaphore.WaitAsync().ConfigureAwait(false);
					try
					{
						try
						{
							logger.Warn(XF.K(24301));
							await inAppService.RegisterClient(activePurchase.PurchaseToken);
							storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
							logger.Warn(XF.K(24408));
						}
						catch (Exception ex)
						{
							logger.Error(XF.K(24443), ex);
						}
					}
					finally
					{
						registrationSemaphore.Release();
					}
				}
				else if (string.IsNullOrEmpty(storage.GetString(XF.K(23840))))
				{
					if (!string.IsNullOrEmpty(storage.GetString(XF.K(24556))))
					{
						await registrationSemaphore.WaitAsync().ConfigureAwait(false);
						try
						{
							try
							{
								// Maps the product id to the server purchase type. Ids not listed
								// here keep the Subscription default.
								InAppPurchaseType purchaseType = InAppPurchaseType.Subscription;
								if (activePurchase.ProductId == NoAdsProductId)
								{
									purchaseType = InAppPurchaseType.NoAds;
								}
								else if (activePurchase.ProductId == MediapassProductId)
								{
									purchaseType = InAppPurchaseType.Mediapass;
								}
								else if (activePurchase.ProductId == DoublePassProductId)
								{
									purchaseType = InAppPurchaseType.DoublePass;
								}
								else if (activePurchase.ProductId == SubscriptionProductId)
								{
									purchaseType = InAppPurchaseType.Subscription;
								}
								await inAppService.RegisterPurchase(purchaseType, activePurchase.PurchaseToken, null);
								storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
							}
							catch (Exception ex)
							{
								logger.Error(XF.K(24561), ex);
							}
						}
						finally
						{
							registrationSemaphore.Release();
						}
					}
					else
					{
						await registrationSemaphore.WaitAsync().ConfigureAwait(false);
						try
						{
							try
							{
								logger.Warn(XF.K(24678));
								await inAppService.RegisterClient(activePurchase.PurchaseToken);
								storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
								logger.Warn(XF.K(24408));
							}
							catch (Exception ex)
							{
								logger.Error(XF.K(24801), ex);
							}
						}
						finally
						{
							registrationSemaphore.Release();
						}
					}
				}
				storage.PutValue(XF.K(1), activePurchase.ProductId);
				// The locally cached expiry is always 10 days from now for restored purchases,
				// whatever the product. The one-day recheck renews it while the purchase stays
				// active.
				storage.PutValue(XF.K(24107), DateTime.UtcNow.AddDays(10.0).ToString(XF.K(12936)));
				storage.PutValue(XF.K(23771), activePurchase.PurchaseToken);
				// Only the subscription unlocks SpeedcamsMode.All, and every other active purchase
				// gets Basic.
				if (activePurchase.ProductId == SubscriptionProductId)
				{
					userSettings.SpeedcamsMode = SpeedcamsMode.All;
				}
				else
				{
					userSettings.SpeedcamsMode = SpeedcamsMode.Basic;
				}
				activeProductId = activePurchase.ProductId;
				isPremium = true;
			}
			else
			{
				SpeedcamApp.LogHelper.Debug(XF.K(24920));
				// The token under XF.K(23771) is left in place, which is how
				// HasExpiredPurchaseAsync detects a lapsed purchase.
				storage.PutValue(XF.K(1), null);
				storage.PutValue(XF.K(24107), null);
				storage.PutValue(XF.K(23840), null);
				userSettings.SpeedcamsMode = SpeedcamsMode.Free;
				isPremium = false;
			}
			premiumStateLoaded = true;
		}

		/// <summary>
		/// Starts a 14-day local trial only for a user who is not premium and has never had a trial
		/// date. It then asks the server for the real expiry, which overwrites the local date when
		/// one is returned.
		/// </summary>
		public async Task StartTrialAsync()
		{
			bool premium = await IsPremiumAsync();
			string trialExpiration = storage.GetString(XF.K(12931));
			if (premium || !string.IsNullOrEmpty(trialExpiration))
			{
				return;
			}
			// The local date is written before the server call, so a second call returns early
			// even if registration fails.
			storage.PutValue(XF.K(12931), DateTime.UtcNow.AddDays(14.0).ToString(XF.K(12936)));
			await registrationSemaphore.WaitAsync().ConfigureAwait(false);
			try
			{
				try
				{
					// The device id is passed where other calls pass a purchase token.
					PremiumStateResult result = await inAppService.RegisterPurchase(InAppPurchaseType.TrialInApp, deviceId, string.Empty);
					if (result != null)
					{
						if (result.ExpirationDate.HasValue)
						{
							storage.PutValue(XF.K(12931), result.ExpirationDate.Value.ToString(XF.K(12936)));
							storage.PutValue(XF.K(23835), DateTime.UtcNow.ToString(XF.K(12936)));
						}
						if (result.IsPremium)
						{
							premiumStateLoaded = true;
							isPremium = true;
							isTrialActive = true;
							userSettings.SpeedcamsMode = SpeedcamsMode.All;
							MainService.Instance.SetPremiumActive(isActive: true);
						}
					}
				}
				catch
				{
					premiumStateLoaded = true;
					isPremium = true;
					isTrialActive = true;
					userSettings.SpeedcamsMode = SpeedcamsMode.All;
					MainService.Instance.SetPremiumActive(isActive: true);
				}
			}
			finally
			{
				registrationSemaphore.Release();
			}
		}

		/// <summary>
		/// Returns null when billing cannot connect, or otherwise a list, possibly empty. The list
		/// holds only the subscription product and the double pass product, because the query
		/// results are filtered again to those exact ids.
		/// </summary>
		public async Task<List<Product>> GetProductsAsync()
		{
			bool connected;
			if (billingConnection != null && billingConnection.Connected)
			{
				connected = billingConnection.BillingHandler != null;
			}
			else
			{
				connected = await ConnectAsync();
			}
			if (!connected)
			{
				return null;
			}
			var products = new List<Product>();
			InAppBillingHandler subscriptionHandler = billingConnection.BillingHandler;
			var subscriptionIds = new List<string>();
			subscriptionIds.Add(SubscriptionProductId);
			IList<Product> subscriptions = await subscriptionHandler.QueryInventoryAsync(subscriptionIds, XF.K(24211));
			if (subscriptions != null && subscriptions.Any())
			{
				products.AddRange(subscriptions.Where(IsSubscriptionProduct));
			}
			InAppBillingHandler productHandler = billingConnection.BillingHandler;
			var productIds = new List<string>();
			productIds.Add(DoublePassProductId);
			IList<Product> inAppProducts = await productHandler.QueryInventoryAsync(productIds, XF.K(24202));
			if (inAppProducts != null && inAppProducts.Any())
			{
				products.AddRange(inAppProducts.Where(IsDoublePassProduct));
			}
			return products;
		}

		public void BuyProduct(Product product)
		{
			// Price_Amount_Micros is in millionths, so "4990000" becomes 4.99. If parsing fails,
			// the price from the previous product is kept and is later reported to event tracking.
			if (double.TryParse(product.Price_Amount_Micros, out double result))
			{
				lastPrice = result / 1000000.0;
			}
			lastCurrency = product.Price_Currency_Code;
			// Throws when there is no live connection, so callers must load products or the
			// premium state first, which connects.
			if (billingConnection == null || !billingConnection.Connected)
			{
				throw new InvalidOperationException(XF.K(12939));
			}
			SpeedcamApp.LogHelper.Debug(XF.K(13026) + product.ProductId);
			logger.Warn(XF.K(13026) + product.ProductId);
			billingConnection.BillingHandler.BuyProduct(product);
		}

		/// <summary>
		/// Takes the purchase semaphore synchronously before passing the result on. One of the
		/// billing callbacks below releases it once processing ends, so another call waits
		/// meanwhile.
		/// </summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			PurchaseProcessingSemaphore.Wait();
			billingConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Each error and cancel callback releases the semaphore taken in HandleActivityResult,
		/// which closes the purchase flow.
		/// </summary>
		private void OnProductPurchasedError(int responseCode, string sku)
		{
			SpeedcamApp.LogHelper.Debug(XF.K(13079) + responseCode);
			logger.Error(XF.K(13079) + responseCode, null);
			if (PurchaseError != null)
			{
				PurchaseError(responseCode);
			}
			PurchaseProcessingSemaphore.Release();
		}

		private void OnBuyProductError(int responseCode, string sku)
		{
			SpeedcamApp.LogHelper.Debug(XF.K(13126) + responseCode);
			logger.Error(XF.K(13126) + responseCode, null);
			if (PurchaseError != null)
			{
				PurchaseError(responseCode);
			}
			PurchaseProcessingSemaphore.Release();
		}

		private void OnUserCanceled()
		{
			SpeedcamApp.LogHelper.Debug(XF.K(8938));
			logger.Warn(XF.K(8938));
			PurchaseProcessingSemaphore.Release();
		}

		private void OnPurchaseFailedValidation(Purchase purchase, string purchaseData, string purchaseSignature)
		{
			SpeedcamApp.LogHelper.Debug(XF.K(13159));
			logger.Error(XF.K(13212), null);
			PurchaseProcessingSemaphore.Release();
		}

		private void OnInAppBillingProcessingError(string message)
		{
			SpeedcamApp.LogHelper.Debug(XF.K(13269) + message);
			logger.Error(XF.K(13269) + message, null);
			PurchaseProcessingSemaphore.Release();
		}

		/// <summary>
		/// Applies a successful purchase: stores product, expiry, token and purchase time,
		/// registers with the server, then sets the static premium flags and user settings.
		/// Registration errors are logged and the purchase is still granted. The semaphore is
		/// released only after all of this, and ProductPurchased is raised after that.
		/// </summary>
		private async void OnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
		{
			SpeedcamApp.LogHelper.Debug(XF.K(25001) + purchase.PurchaseState);
			// States 0 and 7 take the success path, state 1 is treated as a user cancel, and any
			// other state is reported as failed.
			if (purchase.PurchaseState == 0 || purchase.PurchaseState == 7)
			{
				MainService.Instance.EventTrackingService.PremiumProductPurchased(purchase.ProductId, lastPrice, lastCurrency);
				// Only the no-ads, double pass and subscription ids are handled. A successful
				// purchase of any other id is tracked but changes no stored state.
				if (purchase.ProductId == NoAdsProductId)
				{
					storage.PutValue(XF.K(1), purchase.ProductId);
					storage.PutValue(XF.K(24107), DateTime.UtcNow.AddDays(10.0).ToString(XF.K(12936)));
					storage.PutValue(XF.K(23771), purchase.PurchaseToken);
					// The time of purchase under XF.K(24556) is what later makes
					// RestorePurchasesAsync register the purchase itself rather than the client.
					storage.PutValue(XF.K(24556), DateTime.UtcNow.ToString(XF.K(12936)));
					await registrationSemaphore.WaitAsync().ConfigureAwait(false);
					try
					{
						try
						{
							logger.Warn(XF.K(25070) + purchase.ProductId);
							await inAppService.RegisterPurchase(InAppPurchaseType.NoAds, purchase.PurchaseToken, null);
							storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
							logger.Warn(XF.K(25151));
						}
						catch (Exception ex)
						{
							logger.Error(XF.K(25190), ex);
						}
					}
					finally
					{
						registrationSemaphore.Release();
					}
					premiumStateLoaded = true;
					isPremium = true;
					isTrialActive = false;
					activeProductId = purchase.ProductId;
					MainService.Instance.SetPremiumActive(isActive: true);
					userSettings.SpeedAlertState = SpeedAlertState.Active;
					userSettings.OverlayShowSpeedlimits = true;
					logger.Warn(XF.K(25406));
				}
				else if (purchase.ProductId == DoublePassProductId)
				{
					storage.PutValue(XF.K(1), purchase.ProductId);
					storage.PutValue(XF.K(24107), DateTime.UtcNow.AddDays(10.0).ToString(XF.K(12936)));
					storage.PutValue(XF.K(23771), purchase.PurchaseToken);
					storage.PutValue(XF.K(24556), DateTime.UtcNow.ToString(XF.K(12936)));
					await registrationSemaphore.WaitAsync().ConfigureAwait(false);
					try
					{
						try
						{
							logger.Warn(XF.K(25070) + purchase.ProductId);
							await inAppService.RegisterPurchase(InAppPurchaseType.DoublePass, purchase.PurchaseToken, null);
							storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
							logger.Warn(XF.K(25151));
						}
						catch (Exception ex)
						{
							logger.Error(XF.K(25481), ex);
						}
					}
					finally
					{
						registrationSemaphore.Release();
					}
					premiumStateLoaded = true;
					isPremium = true;
					isTrialActive = false;
					activeProductId = purchase.ProductId;
					MainService.Instance.SetPremiumActive(isActive: true);
					userSettings.SpeedAlertState = SpeedAlertState.Active;
					userSettings.OverlayShowSpeedlimits = true;
					logger.Warn(XF.K(25406));
				}
				else if (purchase.ProductId == SubscriptionProductId)
				{
					storage.PutValue(XF.K(1), purchase.ProductId);
					// The subscription caches a 12-month expiry, while the one-time products cache
					// 10 days.
					storage.PutValue(XF.K(24107), DateTime.UtcNow.AddMonths(12).ToString(XF.K(12936)));
					storage.PutValue(XF.K(23771), purchase.PurchaseToken);
					storage.PutValue(XF.K(24556), DateTime.UtcNow.ToString(XF.K(12936)));
					await registrationSemaphore.WaitAsync().ConfigureAwait(false);
					try
					{
						try
						{
							logger.Warn(XF.K(25070) + purchase.ProductId);
							await inAppService.RegisterPurchase(InAppPurchaseType.Subscription, purchase.PurchaseToken, null);
							storage.PutValue(XF.K(23840), DateTime.UtcNow.ToString(XF.K(12936)));
							logger.Warn(XF.K(25151));
						}
						catch (Exception ex)
						{
							logger.Error(XF.K(25711), ex);
						}
					}
					finally
					{
						registrationSemaphore.Release();
					}
					premiumStateLoaded = true;
					isPremium = true;
					isTrialActive = false;
					activeProductId = purchase.ProductId;
					MainService.Instance.SetPremiumActive(isActive: true);
					SpeedcamApp.LogHelper.Debug(XF.K(25929));
					userSettings.SpeedcamsMode = SpeedcamsMode.All;
					userSettings.SpeedAlertState = SpeedAlertState.Active;
					userSettings.OverlayShowSpeedlimits = true;
					logger.Warn(XF.K(25406));
				}
			}
			else if (purchase.PurchaseState == 1)
			{
				logger.Warn(XF.K(8938));
				MainService.Instance.EventTrackingService.PremiumProductPurchaseCancelledByUser(purchase.ProductId);
			}
			else
			{
				logger.Warn(XF.K(25964) + purchase.PurchaseState);
				MainService.Instance.EventTrackingService.PremiumProductPurchaseFailed(purchase.ProductId);
			}
			// The semaphore is released before subscribers run, so a ProductPurchased handler may
			// start another purchase.
			PurchaseProcessingSemaphore.Release();
			if (ProductPurchased != null)
			{
				ProductPurchased(response, purchase, purchaseData, purchaseSignature);
			}
		}

		/// <summary>
		/// Errors from Disconnect or Dispose are swallowed. In that case the static connection
		/// stays set, and the next ConnectAsync replaces it.
		/// </summary>
		public void Disconnect()
		{
			if (billingConnection == null)
			{
				return;
			}
			try
			{
				billingConnection.Disconnect();
				billingConnection.Dispose();
				billingConnection = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Consumes the owned subscription through the billing handler. On success, it clears the
		/// stored product, expiry, token and registration entries and marks the user as not
		/// premium. Either outcome shows a toast on the activity.
		/// </summary>
		internal async Task ConsumeSubscriptionAsync()
		{
			bool connected;
			if (billingConnection != null && billingConnection.Connected)
			{
				connected = billingConnection.BillingHandler != null;
			}
			else
			{
				connected = await ConnectAsync();
			}
			if (connected)
			{
				IList<Purchase> purchases = billingConnection.BillingHandler.GetPurchases(XF.K(24211));
				// Unlike RestorePurchasesAsync, this ignores the purchase state and matches the
				// product id alone.
				Purchase purchase = purchases.SingleOrDefault(IsSubscriptionPurchase);
				if (purchase != null)
				{
					SpeedcamApp.LogHelper.Debug(XF.K(26108) + SubscriptionProductId + XF.K(26137));
					if (billingConnection.BillingHandler.ConsumePurchase(purchase))
					{
						SpeedcamApp.LogHelper.Debug(XF.K(26166));
						Toast.MakeText(activity, XF.K(26199), ToastLength.Short).Show();
						storage.PutValue(XF.K(1), null);
						storage.PutValue(XF.K(24107), null);
						storage.PutValue(XF.K(23771), null);
						storage.PutValue(XF.K(23840), null);
						isPremium = false;
						premiumStateLoaded = true;
					}
					else
					{
						SpeedcamApp.LogHelper.Debug(XF.K(26250));
						Toast.MakeText(activity, XF.K(26291), ToastLength.Short).Show();
					}
				}
				else
				{
					SpeedcamApp.LogHelper.Debug(XF.K(26344));
				}
			}
		}

		/// <summary>
		/// Only purchases in state 0 count as active, in this check and the two below.
		/// </summary>
		private static bool IsActiveNoAdsPurchase(Purchase purchase)
		{
			if (purchase.PurchaseState == 0)
			{
				return purchase.ProductId == NoAdsProductId;
			}
			return false;
		}

		/// <summary>
		/// The plain pass, the media pass and the double pass all count as a pass purchase.
		/// </summary>
		private static bool IsActivePassPurchase(Purchase purchase)
		{
			if (purchase.PurchaseState == 0)
			{
				if (!(purchase.ProductId == PassProductId) && !(purchase.ProductId == MediapassProductId))
				{
					return purchase.ProductId == DoublePassProductId;
				}
				return true;
			}
			return false;
		}

		private static bool IsActiveSubscriptionPurchase(Purchase purchase)
		{
			if (purchase.PurchaseState == 0)
			{
				return purchase.ProductId == SubscriptionProductId;
			}
			return false;
		}

		private static bool IsSubscriptionProduct(Product product)
		{
			return product.ProductId == SubscriptionProductId;
		}

		private static bool IsDoublePassProduct(Product product)
		{
			return product.ProductId == DoublePassProductId;
		}

		private static bool IsSubscriptionPurchase(Purchase purchase)
		{
			return purchase.ProductId == SubscriptionProductId;
		}

		/// <summary>
		/// Matches the PurchaseError event, which passes the billing response code.
		/// </summary>
		public delegate void PurchaseErrorHandler(int responseCode);
	}
}
