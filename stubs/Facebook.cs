// Stand-in for the Facebook SDK and the Graph API behind it, a sign-in service that can't be had
// here: init and sign-in answer on the next frame, sign-in grants what it is asked but the declined
// permissions, the grants are kept, me/photos keeps what is posted. JSON parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook {

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST }

	public class FBResult {
		public readonly string Text, Error;

		public FBResult(string text, string error = null) {
			Text = text;
			Error = error;
		}
	}

	public static class FB {
		public static readonly List<string> granted = new List<string>();
		/// <summary>What the user refuses in the sign-in dialog.</summary>
		public static readonly List<string> declined = new List<string>();
		static bool initialized;
		/// <summary>What was posted to me/photos.</summary>
		public static readonly List<WWWForm> photos = new List<WWWForm>();

		/// <summary>False until init completes; then whether something is granted.</summary>
		public static bool IsLoggedIn => initialized && granted.Count > 0;

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
			initialized = false;
			Engine.later.Add(() => {
				initialized = true;
				onInitComplete();
			});
		}

		/// <summary>Grants the comma-separated scope but the declined permissions, on the next frame.</summary>
		public static void Login(string scope, FacebookDelegate callback) {
			Engine.later.Add(() => {
				granted.AddRange(scope.Split(',').Except(granted).Except(declined).ToArray());
				callback(new FBResult("{}"));
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData) {
			API(query, method, callback, (WWWForm)null);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData) {
			string request = method + " " + query.TrimStart('/');
			if (request == "GET me/permissions")
				callback(new FBResult(JsonSerializer.Serialize(new { data = granted.Select(p => new { permission = p, status = "granted" })
					.Concat(declined.Select(p => new { permission = p, status = "declined" })) })));
			else if (request != "POST me/photos")
				callback(new FBResult(null, "Unsupported request: " + request));
			else if (!granted.Contains("publish_actions"))
				callback(new FBResult(null, "(#200) Requires extended permission: publish_actions"));
			else {
				photos.Add(formData);
				callback(new FBResult("{\"id\":\"" + photos.Count + "\"}"));
			}
		}
	}
}

namespace Facebook.MiniJSON {

	public static class Json {
		/// <summary>Gives Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
		public static object Deserialize(string json) {
			using (JsonDocument document = JsonDocument.Parse(json))
				return Convert(document.RootElement);
		}

		static object Convert(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				return element.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
			case JsonValueKind.Array:
				return element.EnumerateArray().Select(Convert).ToList();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.TryGetInt64(out long l) ? l : (object)element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
