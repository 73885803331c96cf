// Stands in for the native ads, billing and analytics SDK that the game's AndroidSDKManager calls
// on the device. Billing answers unpaid unless a test sets TestBillingPaid; a rewarded video is
// always available and reports itself watched; ad and analytics calls go nowhere.
using System;
using UnityEngine;

public static class SDKAgent
{
    public const string PAGE_PAUSE = "page_pause";
    public const string PAGE_SUCCESS = "page_success";

    /// <summary>
    /// Only a test sets this; cleared on Engine.OnReset.
    /// </summary>
    public static bool TestBillingPaid;

    /// <summary>
    /// The game's receiver of native answers (method, message), as UnitySendMessage delivers them
    /// on a device.
    /// </summary>
    public static Action<string, string> MessageReceiver;

    /// <summary>
    /// The last call made to the SDK, e.g. "ShowInterstitial page_pause".
    /// </summary>
    public static string LastCall;

    static SDKAgent()
    {
        Engine.OnReset += () =>
        {
            TestBillingPaid = false;
            MessageReceiver = null;
            LastCall = null;
        };
    }

    /// <summary>
    /// Answers "OnPaySuccess" or "OnPayFailed" with the product id.
    /// </summary>
    public static void Pay(string productId)
    {
        LastCall = "Pay " + productId;
        Send(TestBillingPaid ? "OnPaySuccess" : "OnPayFailed", productId);
    }

    public static bool HasVideo()
    {
        return true;
    }

    /// <summary>
    /// Answers "OnVideoRewarded" with the placement once the video was watched.
    /// </summary>
    public static void ShowVideo(string placement)
    {
        LastCall = "ShowVideo " + placement;
        Send("OnVideoRewarded", placement);
    }

    /// <summary>
    /// A call into the native activity; the back press is handed back as "OnBackPressed".
    /// </summary>
    public static void Call(string method)
    {
        LastCall = "Call " + method;
        if (method == "onBackPressed")
        {
            Send("OnBackPressed", string.Empty);
        }
    }

    public static void ShowBanner()
    {
        LastCall = "ShowBanner";
    }

    public static void ShowNative()
    {
        LastCall = "ShowNative";
    }

    public static void HideNative()
    {
        LastCall = "HideNative";
    }

    public static void ShowInterstitial(string page)
    {
        LastCall = "ShowInterstitial " + page;
    }

    public static void HideInterstitial()
    {
        LastCall = "HideInterstitial";
    }

    public static void Analytics(string eventName, string value)
    {
        LastCall = "Analytics " + eventName + " " + value;
    }

    static void Send(string method, string message)
    {
        if (MessageReceiver != null)
        {
            MessageReceiver(method, message);
        }
    }
}
