// Stand-ins for the game's plug-ins: UPersian's right-to-left Text, the Bazaar store's billing (answers
// unpaid unless a test says otherwise), GameAnalytics (records events), Lean Touch's camera zoom,
// local notifications (records what is scheduled and writes it to the game log), and the
// used-but-not-called plug-in namespaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UPersian.Components
{
    /// <summary>
    /// Keeps and shows its text unchanged, unlike UPersian's RtlText, which reshapes Persian and
    /// Arabic letters and reverses them for right-to-left display.
    /// </summary>
    public class RtlText : UnityEngine.UI.Text { }
}

namespace BazaarPlugin
{
    public class BazaarPurchase
    {
        public string ProductId;
        public string DeveloperPayload;
        public string PurchaseToken;
    }

    public static class IABEventManager
    {
#pragma warning disable CS0414
        public static event Action<string> billingNotSupportedEvent;
#pragma warning restore CS0414
        public static event Action<BazaarPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<BazaarPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Clear()
        {
            billingNotSupportedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
        }
        internal static void PurchaseSucceeded(BazaarPurchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(string m) => purchaseFailedEvent?.Invoke(m);
        internal static void ConsumeSucceeded(BazaarPurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
        internal static void ConsumeFailed(string m) => consumePurchaseFailedEvent?.Invoke(m);
    }

    public static class BazaarIAB
    {
        public static readonly List<string> calls = new List<string>();
        static readonly List<(int frame, Action raise)> queue = new List<(int, Action)>();
        static readonly Dictionary<string, BazaarPurchase> owned = new Dictionary<string, BazaarPurchase>();
        static string nextPaidToken;

        public static void init(string key) => calls.Add("init");
        public static void enableLogging(bool enable) => calls.Add("enableLogging(" + enable + ")");
        public static void queryPurchases() => calls.Add("queryPurchases");

        public static void purchaseProduct(string productId, string payload)
        {
            calls.Add("purchaseProduct(" + productId + ", " + payload + ")");
            if (nextPaidToken == null) { Later(() => IABEventManager.PurchaseFailed("Purchase was not paid")); return; }
            var p = new BazaarPurchase { ProductId = productId, DeveloperPayload = payload, PurchaseToken = nextPaidToken };
            nextPaidToken = null;
            owned[productId] = p;
            Later(() => IABEventManager.PurchaseSucceeded(p));
        }

        public static void consumeProduct(string productId)
        {
            calls.Add("consumeProduct(" + productId + ")");
            if (owned.TryGetValue(productId, out var p)) { owned.Remove(productId); Later(() => IABEventManager.ConsumeSucceeded(p)); }
            else Later(() => IABEventManager.ConsumeFailed("Product " + productId + " is not owned"));
        }

        public static void testMakeNextPurchasePaid(string token) => nextPaidToken = token;

        static void Later(Action raise) => queue.Add((Engine.frame + 1, raise));

        internal static void RaiseDue()
        {
            foreach (var item in queue.ToArray())
                if (Engine.frame >= item.frame) { queue.Remove(item); Engine.Guard(item.raise); }
        }

        internal static void ResetAll()
        {
            calls.Clear(); queue.Clear(); owned.Clear(); nextPaidToken = null;
            IABEventManager.Clear();
        }
    }
}

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source = 1, Sink = 2 }

    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();
        static string F(float v) => v.ToString(CultureInfo.InvariantCulture);

        public static void SetCustomDimension01(string dimension) => events.Add("dimension01:" + dimension);
        public static void NewDesignEvent(string eventName) => events.Add("design:" + eventName);
        public static void NewDesignEvent(string eventName, float value) => events.Add("design:" + eventName + "=" + F(value));
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            events.Add("resource:" + flowType + ":" + currency + ":" + F(amount) + ":" + itemType + ":" + itemId);
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
            events.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
    }
}

namespace Lean.Touch
{
    public class LeanCameraZoom : MonoBehaviour
    {
        float zoom = 5f;
        public float ZoomMin = 1f;
        public float ZoomMax = 100f;

        /// <summary>
        /// Reading or setting this goes straight to the camera's orthographic size and ignores
        /// ZoomMin and ZoomMax. Lean Touch's component instead clamps its zoom to those limits and
        /// changes it with pinch gestures.
        /// </summary>
        public float Zoom
        {
            get { var cam = GetComponent<Camera>(); return cam != null ? cam.orthographicSize : zoom; }
            set { zoom = value; var cam = GetComponent<Camera>(); if (cam != null) cam.orthographicSize = value; }
        }
    }
}

public static class LocalNotification
{
    public static readonly List<string> scheduled = new List<string>();
    public static int clearCount;

    public static void ClearNotifications() { clearCount++; scheduled.Clear(); }

    public static void SendNotification(TimeSpan delay, string title, string message, Color color,
        bool sound, bool vibrate, bool lights, string bigIcon)
    {
        string line = delay + " | " + title + " | " + message;
        scheduled.Add(line);
        Console.Error.WriteLine("[phone] notification in " + line);
    }
}

namespace ArabicSupport { public static class ArabicFixerPlaceholder { } }
namespace SupportTools.Scripts.Runtime { public static class SupportToolsPlaceholder { } }
namespace Doozy.Engine.UI { public static class DoozyPlaceholder { } }
namespace Grabit.CaptureScreenTool { public static class CaptureScreenPlaceholder { } }
namespace UnityEngine.Networking { public static class NetworkingPlaceholder { } }
