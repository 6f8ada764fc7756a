/*
 * Starts an in-app coin purchase by opening a web order page in the browser, then refreshes the
 * player's profile and last order over the socket. It also reports a finished purchase to several
 * analytics services, with Firebase, Flurry and Amplitude used only in release builds. Prices and
 * coin counts arrive as strings and are parsed where each service needs a number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using GameAnalyticsSDK;
using FlurrySDK;
using Google.Play.Review;


public class PaymentGatewayIAP : MonoBehaviour
{
		/// <summary>
		/// Shown for half a second by PurchaseCallBack while the profile refresh is requested.
		/// </summary>
		[Header("Loading GameObject")]
		[SerializeField]
		private GameObject LoadingButtonGameObject;

		/// <summary>
		/// Runs as a coroutine: it shows the loading object, waits 0.5 seconds, hides it, requests
		/// the profile with the app version and bundle version code, and then asks the server for
		/// the last order.
		/// </summary>
		public IEnumerator PurchaseCallBack()
		{
			LoadingButtonGameObject.SetActive(true);			
			yield return new WaitForSeconds(0.5f);
			LoadingButtonGameObject.SetActive(false);	
			DebugPrint.print("PurchaseCallBack get update");
			SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
			SendWsCommand.CheckLastOrder();
		}

		/// <summary>
		/// The order address is a base path followed by PlayerId and packageName, so player 42
		/// buying ShopCoinPack3 ends in "/42/ShopCoinPack3". The iTunes Farsi market always uses
		/// the iOS order path, whatever IsRelease says. Other markets use the release or the test
		/// path.
		/// </summary>
		public void PaymantGatewayCall(string paymentURL, string packageName)
		{ 
			DebugPrint.print("PaymantGatewayCall");   
			BackgammonJsonData data = GameData.GetPlayerDataInstance();
			if (WebSocketTest.IsRelease)
			{
				if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
				{
					Application.OpenURL("https://ios-orders.example/createOrderIOS/" + data.PlayerId + "/" + packageName);
				}
				else
				{
					Application.OpenURL("https://orders.example/createOrder/" + data.PlayerId + "/" + packageName);
				}
			}
			else
			{
				if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
				{
					Application.OpenURL("https://ios-orders.example/createOrderIOS/" + data.PlayerId + "/" + packageName);
				}
				else
				{

					Application.OpenURL("http://test-orders.example/createOrder/" + data.PlayerId + "/" + packageName);
				}
			}
		 
 
			// Started after OpenURL, so the refresh is requested while the order page is open in
			// the browser.
			StartCoroutine(PurchaseCallBack());
		}


		/// <summary>
		/// coinNumber and price are parsed with float, double and int parsing below, so a
		/// non-numeric string throws. The business events use int.Parse on price, so a decimal
		/// price such as "1.99" throws there and the later events are not sent.
		/// </summary>
		public void SendAnalyticsDataForLastPurchase(string packageName , string price , string coinNumber , string isSpecialOffer , string offerSegment)
		{ 
            // Every market except global Google Play reports in USD; global Google Play reports in
            // EUR. The code is kept in a static field on PrepareCoinShop.
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                PrepareCoinShop.CurrencyCodeForAnalytics = "USD";
            }
            else
            {
                PrepareCoinShop.CurrencyCodeForAnalytics = "EUR";
            }


            DebugPrint.print("SendAnalyticsDataForLastPurchase");
			// Records the bought coins as an incoming resource, with the package name as the item
			// id.
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(coinNumber), "IAP" , packageName);

			// Each Firebase call in this method is guarded by both CanUseFireBase and IsRelease.
			if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, coinNumber);

			if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
			{
			    Parameter[] price_parameters = 
                {
					new Parameter(FirebaseAnalytics.ParameterCurrency, PrepareCoinShop.CurrencyCodeForAnalytics.Equals("USD")? "IRR":PrepareCoinShop.CurrencyCodeForAnalytics),
					new Parameter(FirebaseAnalytics.ParameterValue,  double.Parse(price)),
					new Parameter(FirebaseAnalytics.ParameterTransactionId,  packageName)
			    };

				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, price_parameters);
			}


			// Amplitude's revenue type joins "purchase" and the currency code, for example
			// "purchaseUSD".
			if (WebSocketTest.IsRelease)
			{
				Dictionary<string, string> articleParams = new Dictionary<string, string>();
				articleParams.Add("value", coinNumber);
				articleParams.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
				Flurry.LogEvent("SourceCoin", articleParams);

   
				Dictionary<String, object> eventElements = new Dictionary<string, object> {{"coin", coinNumber }};
				PrepareAmplitude.Amplitude.logRevenue(packageName,1,double.Parse(price), null, null, "purchase" + PrepareCoinShop.CurrencyCodeForAnalytics, eventElements);
 
			}



            // The store label is "Store" in the main scene and "InGameStore" elsewhere; only the
            // in-game branch also logs agmCoinPackBuySuccess.
            bool isMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
			if (isMainScene)
			{
				GameAnalytics.NewBusinessEvent(PrepareCoinShop.CurrencyCodeForAnalytics, int.Parse(price), "IAP" , packageName, "Store");
				Flurry.LogPayment(packageName, packageName, int.Parse(coinNumber), double.Parse(price), PrepareCoinShop.CurrencyCodeForAnalytics, null, null);
 
				Dictionary<string, object> parametersIAP = new Dictionary<string, object>();
				parametersIAP.Add("productId", packageName);
				parametersIAP.Add("coin", coinNumber);
				parametersIAP.Add("price", price);
				parametersIAP.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
				AppMetrica.Instance.ReportEvent("IAP", parametersIAP);

			}
			else
			{
				GameAnalytics.NewBusinessEvent(PrepareCoinShop.CurrencyCodeForAnalytics, int.Parse(price), "IAP" , packageName, "InGameStore");
				Flurry.LogPayment(packageName, packageName, int.Parse(coinNumber), int.Parse(price), PrepareCoinShop.CurrencyCodeForAnalytics, null, null);

				Dictionary<string, object> parametersIAP = new Dictionary<string, object>();
				parametersIAP.Add("productId", packageName);
				parametersIAP.Add("coin", coinNumber);
				parametersIAP.Add("price", price);
				parametersIAP.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
				AppMetrica.Instance.ReportEvent("IAP",parametersIAP);
				
				GameAnalytics.NewDesignEvent("agmCoinPackBuySuccess");
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					FirebaseAnalytics.LogEvent("agmCoinPackBuySuccess");
				
				if (WebSocketTest.IsRelease)
					Flurry.LogEvent("agmCoinPackBuySuccess");
				
	 
			}
 
			
 
			// Only the exact strings "false" and "true" are handled, so a value such as "False"
			// skips both offer branches. Per-pack counters exist only for ShopCoinPack1 to
			// ShopCoinPack6; other package names log no pack counter.
			if (isSpecialOffer.Equals("false"))
			{
				if (packageName.Equals("ShopCoinPack6") ||
				    packageName.Equals("ShopCoinPack5") ||
				    packageName.Equals("ShopCoinPack4") ||
				    packageName.Equals("ShopCoinPack3") ||
				    packageName.Equals("ShopCoinPack2") ||
				    packageName.Equals("ShopCoinPack1"))
				{
					GameAnalytics.NewDesignEvent("coinshop_" + packageName + "PurchaseCount");
				}

			}

			if (isSpecialOffer.Equals("true"))
			{
				// The event name includes the segment, so offerSegment "2" gives
				// "offer_segment2_purchased".
				GameAnalytics.NewDesignEvent("offer_segment" + offerSegment + "_purchased");

				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				{
                    Parameter[] value_parameters2 =
                    {
                    new Parameter("product_name",packageName),
                    new Parameter("coin_value",coinNumber),
                    new Parameter("currentPrice",price),
                    };
					FirebaseAnalytics.LogEvent("offer_segment" + offerSegment + "_purchased", value_parameters2);
	 

				}

				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> articleParams = new Dictionary<string, string>();
					articleParams.Add("product_name", packageName);
					articleParams.Add("coin_value", coinNumber);
					articleParams.Add("currentPrice", price);
					Flurry.LogEvent("offer_segment" + offerSegment + "_purchased", articleParams);
				}

				// Needs an object tagged SpecialOfferController in the active scene to find the
				// place where the offer was bought.
				var place = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>().GetActiveSpecialOfferPlaceForPurchase();
		        DebugPrint.print("specialoffer GetActiveSpecialOfferPlaceForPurchase " + place);
				GameAnalytics.NewDesignEvent("offer_PurchasedPlace:" + place);
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				{
					FirebaseAnalytics.LogEvent("offer_PurchasedPlace", "place", place);
	 
				}

				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> articleParams = new Dictionary<string, string>();
					articleParams.Add("place", place);

					Flurry.LogEvent("offer_PurchasedPlace", articleParams);
				}


			}
			

			// These GameAnalytics counters are sent for every purchase, whatever the build or
			// offer type. The day is the DayOfWeek value, Sunday being 0, and the hour is local
			// time from 0 to 23.
			GameAnalytics.NewDesignEvent("allPacksPurchaseCount");
			GameAnalytics.NewDesignEvent("purchaseDay", (int) DateTime.Now.DayOfWeek);
			GameAnalytics.NewDesignEvent("purchaseHour", DateTime.Now.Hour);
 

			if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
			{
				// Firebase gets two separate "purchaseDay" events, one carrying the day and one
				// carrying the hour.
				FirebaseAnalytics.LogEvent("purchaseDay", "DayOfWeek", (int)DateTime.Now.DayOfWeek);
				FirebaseAnalytics.LogEvent("purchaseDay", "Hour", DateTime.Now.Hour);
				FirebaseAnalytics.LogEvent("allPacksPurchaseCount");

				if (isSpecialOffer.Equals("false"))
				{
					if (packageName.Equals("ShopCoinPack6") ||
					    packageName.Equals("ShopCoinPack5") ||
					    packageName.Equals("ShopCoinPack4") ||
					    packageName.Equals("ShopCoinPack3") ||
					    packageName.Equals("ShopCoinPack2") ||
					    packageName.Equals("ShopCoinPack1"))
					{
						FirebaseAnalytics.LogEvent("coinshop_" + packageName + "PurchaseCount");

					}

				}

			}

			if (WebSocketTest.IsRelease)
			{

				if (isSpecialOffer.Equals("false"))
				{
					if (packageName.Equals("ShopCoinPack6") ||
					    packageName.Equals("ShopCoinPack5") ||
					    packageName.Equals("ShopCoinPack4") ||
					    packageName.Equals("ShopCoinPack3") ||
					    packageName.Equals("ShopCoinPack2") ||
					    packageName.Equals("ShopCoinPack1"))
					{
						Flurry.LogEvent("coinshop_" + packageName + "PurchaseCount");

					}

				}

				Flurry.LogEvent("allPacksPurchaseCount");

				IDictionary<string, string> articleParams = new Dictionary<string, string>();
				// Flurry gets the day as its name, such as "Monday", and the hour as text, not as
				// numbers.
				articleParams.Add("Day of week", DateTime.Now.DayOfWeek.ToString());
				articleParams.Add("Hour", DateTime.Now.Hour.ToString());
				Flurry.LogEvent("purchaseDay", articleParams);
			}
		}

}
