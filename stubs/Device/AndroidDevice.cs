// Stand-in for the Android phone, the native side of NativeBridge (MilUnityActivity.unityCall).
// It gets the game's batched calls through the JNI stand-in. A frame later it answers the calls a
// job waits for, the way the phone would: it sends {"type","scene","param"} to NativeCall on the
// "NativeBridge" GameObject. It prints the other calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Stubs
{
    public class AndroidDevice : MonoBehaviour
    {
        // What the phone knows about itself.
        public string CountryCode = "FR";
        /// <summary>
        /// Fixed values: GetGeoloc always answers with these coordinates and an authorized status,
        /// while a real phone reports its measured position and can be refused permission.
        /// </summary>
        public double Latitude = 48.8566;
        public double Longitude = 2.3522;
        public string BatteryState = "unplugged";
        public double BatteryLevel = 0.8;
        public string PushStatus = "Authorized";
        public string FbUserId = "100000000000001";
        public string FbFirstName = "Alex";
        public string FbLastName = "Sample";

        /// <summary>Billing answers unpaid unless a test sets this.</summary>
        public bool PayPurchases;

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly List<string> outbox = new List<string>();
        private readonly List<string> ready = new List<string>();
        private string sceneId;
        private bool introduced;
        private bool licenceAnswered;
        private bool fbSignedIn;
        private bool googleSignedIn;
        private int fbPosts;

        void Awake()
        {
            JNI.Receiver = Receive;
            // The SDKs keep their sign-ins across launches: here in the data folder, beside device_id.txt.
            string kept = File.Exists(signInsFile) ? File.ReadAllText(signInsFile) : "";
            fbSignedIn = kept.Contains("facebook");
            googleSignedIn = kept.Contains("google");
        }

        private static string signInsFile { get { return Path.Combine(Application.persistentDataPath, "signins.txt"); } }

        private void keepSignIns()
        {
            File.WriteAllText(signInsFile, (fbSignedIn ? "facebook\n" : "") + (googleSignedIn ? "google\n" : ""));
        }

        // Answers queued during the previous frame go out now.
        void Update()
        {
            if (ready.Count > 0)
            {
                GameObject bridge = GameObject.Find("NativeBridge");
                if (bridge == null) return;
                List<string> sending = new List<string>(ready);
                ready.Clear();
                foreach (string json in sending)
                {
                    bridge.SendMessage("NativeCall", json);
                }
            }
            ready.AddRange(outbox);
            outbox.Clear();
        }

        /// <summary>unityCall(String): a JSON array of {"type", "param"?} calls.</summary>
        public void Receive(string batch)
        {
            JsonArray calls;
            try
            {
                calls = JsonNode.Parse(batch).AsArray();
            }
            catch (Exception e)
            {
                Console.WriteLine("[device] unreadable call batch (" + e.Message + "): " + batch);
                return;
            }
            foreach (JsonNode node in calls)
            {
                JsonObject call = node as JsonObject;
                if (call == null) continue;
                handle(str(call["type"]), call["param"] as JsonObject);
            }
            // On its first contact the phone tells the game its country and device id, and that
            // the app is in the foreground (the activity's onResume at launch).
            if (!introduced)
            {
                introduced = true;
                send("setCountryCode", new JsonObject { ["result"] = CountryCode });
                send("setUniqueDeviceId", new JsonObject { ["result"] = SystemInfo.deviceUniqueIdentifier });
                send("onAppDidBecomeActive", new JsonObject());
            }
        }

        private void handle(string type, JsonObject p)
        {
            switch (type)
            {
                case "addCommands":
                    sceneId = p == null ? null : str(p["scene"]);
                    break;

                case "GetGeoloc":
                    send("onGeolocResult", ok(new JsonObject
                    {
                        ["lat"] = Latitude.ToString("R", CultureInfo.InvariantCulture),
                        ["lng"] = Longitude.ToString("R", CultureInfo.InvariantCulture),
                        ["authStatus"] = "kCLAuthorizationStatusAuthorized"
                    }));
                    break;

                case "ListenToBattery":
                    send("onBatteryResult", ok(new JsonObject
                    {
                        ["state"] = BatteryState,
                        ["level"] = BatteryLevel.ToString("R", CultureInfo.InvariantCulture)
                    }));
                    break;

                // The push token is built from the device id, while a real phone gets its token
                // from the push service; AskApnsToken gets the same device-info answer.
                case "GetDeviceInfo":
                case "AskApnsToken":
                    string udid = SystemInfo.deviceUniqueIdentifier;
                    send("onDeviceInfoResult", ok(new JsonObject { ["device"] = udid, ["token"] = "push-" + udid }));
                    break;

                case "GetPushNotifStatus":
                    send("onNotifStatusResult", ok(new JsonObject { ["authStatus"] = PushStatus }));
                    break;

                case "GetLaunchPushNotif":
                    // Not launched from a notification.
                    send("onLaunchWithNotif", ok(new JsonObject()));
                    break;

                case "FbCheckSession":
                    send("onFbSessionChecked", ok(new JsonObject { ["sessionIsValid"] = fbSignedIn }));
                    break;

                // The sign-in always succeeds at once with no dialog, while a real Facebook login
                // prompts the user and can be cancelled.
                case "FbTryLogin":
                    fbSignedIn = true;
                    keepSignIns();
                    send("onFbSessionChecked", ok(new JsonObject { ["sessionIsValid"] = true }));
                    break;

                case "FbTryLoginPublish":
                    fbSignedIn = true;
                    keepSignIns();
                    send("onFbSessionChecked", ok(new JsonObject { ["sessionIsValid"] = true, ["publishEnabled"] = true }));
                    break;

                case "FbLogout":
                    fbSignedIn = false;
                    keepSignIns();
                    send("onFbSessionChecked", ok(new JsonObject { ["sessionIsValid"] = false }));
                    break;

                case "FbGetUserData":
                    send("onFbUserData", fb(new JsonObject
                    {
                        ["id"] = FbUserId,
                        ["name"] = FbFirstName + " " + FbLastName,
                        ["first_name"] = FbFirstName,
                        ["last_name"] = FbLastName,
                        // one friend who plays the game, one who does not (ids are numbers)
                        ["friends"] = new JsonArray(
                            new JsonObject { ["uid"] = 100000000000002, ["name"] = "Jean Valjean", ["is_app_user"] = true },
                            new JsonObject { ["uid"] = 100000000000003, ["name"] = "John Example" })
                    }));
                    break;

                case "FbSendRequestToFiends":
                    send("onFbRequestToFriends", fb(new JsonObject
                    {
                        ["request"] = FbUserId + "_" + (++fbPosts),
                        ["message"] = p == null ? null : str(p["message"])
                    }));
                    break;

                case "FbPublishNewsFeed":
                    // A post on a friend's wall has its own answer.
                    bool toFriend = p != null && p["to"] != null;
                    send(toFriend ? "onFbFriendPublishNewsFeed" : "onFbPublishNewsFeed",
                         fb(new JsonObject { ["id"] = (toFriend ? str(p["to"]) : FbUserId) + "_" + (++fbPosts) }));
                    break;

                case "FbPublishAction":
                    send("onFbPublishAction", fb(new JsonObject
                    {
                        ["id"] = FbUserId + "_" + (++fbPosts),
                        ["action"] = p == null ? null : str(p["action"])
                    }));
                    break;

                case "InitGooglePlusAction":
                    string action = p == null ? null : str(p["action"]);
                    if (action == "login" || action == "logout")
                    {
                        googleSignedIn = action == "login";
                        keepSignIns();
                    }
                    if (action == "checkSession" || action == "login")
                    {
                        JsonObject g = ok(new JsonObject { ["sessionState"] = googleSignedIn ? "ConnectedSimplePermissions" : "Disconnected" });
                        g["action"] = action;
                        send("onGooglePlusActionResult", g);
                    }
                    else
                    {
                        log(type, p);
                    }
                    break;

                case "ShowAdBanner":
                    send("onAdBannerResult", ok(new JsonObject()));
                    break;

                case "WatchVideo":
                    send("onRevenueActionResult", ok(new JsonObject()));
                    break;

                case "DownloadApp":
                    // The offer is shown; nothing gets installed.
                    send("onRevenueActionResult", failure("INT_ERR_ID__APPS_OFFER_PROMPTED"));
                    break;

                case "BuyInAppPurchaseProduct":
                    // The store hands back the product and the game's own payload ("pl") as receipt.
                    JsonObject purchase = PayPurchases ? ok(new JsonObject()) : failure("INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE");
                    if (p != null && p["productId"] != null) purchase["productId"] = str(p["productId"]);
                    if (p != null && p["pl"] != null) purchase["receipt"] = str(p["pl"]);
                    send("onRevenueActionResult", purchase);
                    // A refused payment: the phone asks the game to say the store is unavailable.
                    if (!PayPurchases)
                    {
                        send("NTF_CMD_PROCESS_ERROR_FROM_NATIVE", new JsonObject { ["errId"] = "INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE" });
                    }
                    break;

                case "SetGlk":
                    // The licence check is refused ("n").
                    log(type, p);
                    if (!licenceAnswered)
                    {
                        licenceAnswered = true;
                        send("ocgpl", new JsonObject { ["pk"] = "n" });
                    }
                    break;

                case "NavigateToUrl":
                    log(type, p);
                    // No web view on this phone; pages opened outside the app need no answer.
                    bool directOut = p != null && p["directOut"] != null && p["directOut"].GetValueKind() == JsonValueKind.True;
                    if (!directOut)
                    {
                        send("NTF_CMD_PROCESS_ERROR_FROM_NATIVE", new JsonObject { ["errId"] = "INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE" });
                    }
                    break;

                default:
                    log(type, p);
                    break;
            }
        }

        private void send(string type, JsonObject param)
        {
            JsonObject call = new JsonObject { ["type"] = type };
            if (sceneId != null) call["scene"] = sceneId;
            call["param"] = param;
            outbox.Add(call.ToJsonString(jsonOptions));
        }

        private static JsonObject ok(JsonObject result)
        {
            return new JsonObject { ["success"] = true, ["result"] = result };
        }

        private static JsonObject failure(string errorId)
        {
            return new JsonObject { ["success"] = false, ["result"] = new JsonObject { ["id"] = errorId, ["code"] = -1 } };
        }

        // Facebook answers succeed only while signed in.
        private JsonObject fb(JsonObject result)
        {
            return fbSignedIn ? ok(result) : new JsonObject { ["success"] = false, ["result"] = new JsonObject() };
        }

        private static void log(string type, JsonObject p)
        {
            Console.WriteLine("[device] " + type + (p == null ? "" : " " + p.ToJsonString(jsonOptions)));
        }

        private static string str(JsonNode n)
        {
            if (n == null) return null;
            string s;
            if (n is JsonValue && ((JsonValue)n).TryGetValue<string>(out s)) return s;
            return n.ToJsonString();
        }
    }
}
