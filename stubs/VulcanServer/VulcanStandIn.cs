// A plain stand-in for the training-management server "Vulcan" and its sign-in service (an OpenID
// Connect token endpoint): not a rebuild of either. It answers, on 127.0.0.1, the routes that
// Quarevo.Vulcan.MbVulcanConnector calls, with the shapes that its readers parse, from the files of a
// folder shaped like the offline training data (site.json, users.json, cursus.json). Results posted
// are kept in memory: a later read of the trainee's learning path shows them as tries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace VulcanServer
{
	public sealed class VulcanStandIn : IDisposable
	{
		private static readonly Regex C_SIGN_IN = new Regex("^/auth/realms/[^/]+/protocol/openid-connect/(token|logout)$");
		private static readonly Regex C_CLASS_USERS = new Regex("^/api/simu/iam/1\\.0/class/([^/]+)/users/\\d+/\\d+$");
		private const string C_IAM = "/api/simu/iam/1.0/";
		private const string C_EDU = "/api/simu/edu/1.0/trainee/";

		private readonly JavaScriptSerializer mJson = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
		private readonly HttpListener mListener = new HttpListener();
		private readonly Thread mThread;
		private readonly Dictionary<string, object> mSite;
		private readonly object[] mUsers;
		private readonly string mCursus;
		// each signed-in session: access token, refresh token, id token
		private readonly List<string[]> mSessions = new List<string[]>();
		private readonly HashSet<string> mTrainees = new HashSet<string>();
		private readonly Dictionary<string, Dictionary<string, object>> mPaths = new Dictionary<string, Dictionary<string, object>>();
		private readonly Dictionary<string, string> mNewResultIds = new Dictionary<string, string>();
		private readonly List<Dictionary<string, object>> mResults = new List<Dictionary<string, object>>();
		private int mSignIns;
		private int mLastResultId;

		public readonly string Url;

		public VulcanStandIn(int pPort, string pDataFolder)
		{
			mSite = (Dictionary<string, object>)mJson.DeserializeObject(File.ReadAllText(Path.Combine(pDataFolder, "site.json")));
			mUsers = (object[])((Dictionary<string, object>)mJson.DeserializeObject(File.ReadAllText(Path.Combine(pDataFolder, "users.json"))))["users"];
			mCursus = File.ReadAllText(Path.Combine(pDataFolder, "cursus.json"));
			Url = "http://127.0.0.1:" + pPort;
			mListener.Prefixes.Add(Url + "/");
			mListener.Start();
			mThread = new Thread(listen) { IsBackground = true };
			mThread.Start();
		}

		public int getSignIns() { lock (this) return mSignIns; }
		public int getSessionCount() { lock (this) return mSessions.Count; }
		public bool isTraineeLoggedIn(string pUserId) { lock (this) return mTrainees.Contains(pUserId); }
		public List<Dictionary<string, object>> getResults() { lock (this) return new List<Dictionary<string, object>>(mResults); }

		public void Dispose()
		{
			mListener.Close();
			mThread.Join(5000);
		}

		private void listen()
		{
			while (true)
			{
				HttpListenerContext lContext;
				try { lContext = mListener.GetContext(); }
				catch (Exception) { return; }
				try { serve(lContext); }
				catch (Exception lExpt) { Console.Error.WriteLine("Vulcan stand-in: " + lExpt.Message); }
			}
		}

		private void serve(HttpListenerContext pContext)
		{
			HttpListenerRequest lRequest = pContext.Request;
			Stream lInput = lRequest.Headers["Content-Encoding"] == "gzip" ? new GZipStream(lRequest.InputStream, CompressionMode.Decompress) : lRequest.InputStream;
			string lBody = new StreamReader(lInput, Encoding.UTF8).ReadToEnd();
			int lStatus = 200;
			object lAnswer;
			lock (this)
			{
				try { lAnswer = answer(lRequest.HttpMethod, lRequest.Url.AbsolutePath, lRequest.Url.Query, lRequest.Headers, lBody, ref lStatus); }
				catch (Exception lExpt) { lAnswer = error(ref lStatus, 400, lExpt.Message); }
			}
			byte[] lBytes = Encoding.UTF8.GetBytes(mJson.Serialize(lAnswer));
			pContext.Response.StatusCode = lStatus;
			pContext.Response.ContentType = "application/json; charset=utf-8";
			pContext.Response.ContentLength64 = lBytes.Length;
			pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
			pContext.Response.Close();
			Console.WriteLine(lRequest.HttpMethod + " " + lRequest.Url.PathAndQuery + " " + lStatus);
		}

		private static Dictionary<string, object> error(ref int pStatus, int pCode, string pError)
		{
			pStatus = pCode;
			return new Dictionary<string, object> { { "error", pError } };
		}

		private object answer(string pVerb, string pPath, string pQuery, NameValueCollection pHeaders, string pBody, ref int pStatus)
		{
			Match lMatch = C_SIGN_IN.Match(pPath);
			if (lMatch.Success && lMatch.Groups[1].Value == "token" && pVerb == "POST")
			{
				return token(pBody, ref pStatus);
			}
			if (lMatch.Success && pVerb == "GET")
			{
				// the connector puts the id token alone after the '?'
				string lIdToken = pQuery.TrimStart('?');
				mSessions.RemoveAll(x => x[2] == lIdToken);
				return new Dictionary<string, object>();
			}

			// every other route needs the access token of a live session
			string lToken = (pHeaders["Authorization"] ?? string.Empty).Replace("Bearer ", string.Empty);
			if (!mSessions.Exists(x => x[0] == lToken))
			{
				return error(ref pStatus, 401, "not signed in");
			}
			string lTrainee = session(pHeaders["Vulcan-Session"]);

			if (pVerb == "GET" && Regex.IsMatch(pPath, "^" + C_IAM + "class/list/\\d+/\\d+$"))
			{
				return mSite;
			}
			if (pVerb == "GET" && (lMatch = C_CLASS_USERS.Match(pPath)).Success)
			{
				bool lKnown = Array.Exists((object[])mSite["classes"], x => (string)((Dictionary<string, object>)x)["id"] == lMatch.Groups[1].Value);
				return lKnown ? new Dictionary<string, object> { { "users", mUsers } } : error(ref pStatus, 404, "no such class");
			}
			if (pVerb == "GET" && Regex.IsMatch(pPath, "^" + C_IAM + "users/\\d+/\\d+$"))
			{
				return new Dictionary<string, object> { { "users", mUsers } };
			}
			if (pVerb == "GET" && pPath == C_IAM + "user/exists")
			{
				// not called by the connector: the query (?email=) and the answer are the stand-in's own
				string lEmail = Uri.UnescapeDataString(pQuery.Replace("?email=", string.Empty));
				return new Dictionary<string, object> { { "exists", user(lEmail, null) != null } };
			}
			if (pVerb == "POST" && pPath == C_IAM + "trainee/login")
			{
				var lLogin = (Dictionary<string, object>)mJson.DeserializeObject(pBody);
				Dictionary<string, object> lUser = user((string)lLogin["email"], (string)lLogin["pin"]);
				if (lUser == null)
				{
					return error(ref pStatus, 401, "wrong credentials");
				}
				mTrainees.Add((string)lUser["id"]);
				return lUser;
			}

			// the trainee's routes need a trainee logged in, named in the session header
			if (lTrainee == null || !mTrainees.Contains(lTrainee))
			{
				return error(ref pStatus, 401, "no trainee logged in");
			}
			if (pVerb == "GET" && pPath == C_IAM + "trainee/logout")
			{
				mTrainees.Remove(lTrainee);
				return new Dictionary<string, object>();
			}
			if (pVerb == "GET" && pPath == C_EDU + "learningpath")
			{
				return learningPath(lTrainee);
			}
			if (pVerb == "GET" && pPath == C_EDU + "result/new")
			{
				mNewResultIds[lTrainee] = "result-" + (++mLastResultId);
				return new Dictionary<string, object> { { "id", mNewResultIds[lTrainee] } };
			}
			if (pVerb == "POST" && pPath == C_EDU + "result")
			{
				return keepResult(lTrainee, (Dictionary<string, object>)mJson.DeserializeObject(pBody));
			}
			return error(ref pStatus, 404, "no such route");
		}

		/// <summary>
		/// The token route: a password grant (any user name and password that are not empty) or a
		/// refresh_token grant (a refresh token of a live session) opens a session.
		/// </summary>
		private object token(string pBody, ref int pStatus)
		{
			var lForm = new Dictionary<string, string>();
			foreach (string lPair in pBody.Split('&'))
			{
				string[] lParts = lPair.Split(new[] { '=' }, 2);
				lForm[Uri.UnescapeDataString(lParts[0].Replace('+', ' '))] = lParts.Length > 1 ? Uri.UnescapeDataString(lParts[1].Replace('+', ' ')) : string.Empty;
			}
			string lGrant, lUserName, lPassword, lRefresh;
			lForm.TryGetValue("grant_type", out lGrant);
			lForm.TryGetValue("username", out lUserName);
			lForm.TryGetValue("password", out lPassword);
			lForm.TryGetValue("refresh_token", out lRefresh);
			string[] lOld = lGrant == "refresh_token" ? mSessions.Find(x => x[1] == lRefresh) : null;
			bool lPasswordGrant = lGrant == "password" && !string.IsNullOrEmpty(lUserName) && !string.IsNullOrEmpty(lPassword);
			if (!lPasswordGrant && lOld == null)
			{
				return error(ref pStatus, 401, "invalid_grant");
			}
			if (lOld != null)
			{
				mSessions.Remove(lOld);
			}
			else
			{
				mSignIns++;
			}
			string[] lSession = { Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"), lOld != null ? lOld[2] : Guid.NewGuid().ToString("N") };
			mSessions.Add(lSession);
			return new Dictionary<string, object>
			{
				{ "access_token", lSession[0] }, { "expires_in", 300 }, { "refresh_expires_in", 1800 }, { "refresh_token", lSession[1] },
				{ "token_type", "Bearer" }, { "id_token", lSession[2] }, { "scope", "openid" }
			};
		}

		/// <summary>The trainee named in the session header (currentSimulatorUserId), or null.</summary>
		private string session(string pHeader)
		{
			try
			{
				object lId;
				return ((Dictionary<string, object>)mJson.DeserializeObject(pHeader)).TryGetValue("currentSimulatorUserId", out lId) ? lId as string : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private Dictionary<string, object> user(string pEmail, string pPin)
		{
			foreach (Dictionary<string, object> lUser in mUsers)
			{
				if (pEmail != null && (string)lUser["email"] == pEmail && (pPin == null || (string)lUser["pin"] == pPin))
				{
					return lUser;
				}
			}
			return null;
		}

		/// <summary>Each trainee's learning path starts as cursus.json and gathers the results posted.</summary>
		private Dictionary<string, object> learningPath(string pTrainee)
		{
			if (!mPaths.ContainsKey(pTrainee))
			{
				mPaths[pTrainee] = (Dictionary<string, object>)mJson.DeserializeObject(mCursus);
			}
			return mPaths[pTrainee];
		}

		/// <summary>
		/// A result takes the id last handed to its trainee (or a new one) and the date, and joins
		/// the tries of its exercise in the trainee's learning path; a success marks the exercise.
		/// </summary>
		private Dictionary<string, object> keepResult(string pTrainee, Dictionary<string, object> pResult)
		{
			string lId;
			if (!mNewResultIds.TryGetValue(pTrainee, out lId))
			{
				lId = "result-" + (++mLastResultId);
			}
			mNewResultIds.Remove(pTrainee);
			pResult["id"] = lId;
			pResult["date"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
			mResults.Add(pResult);
			foreach (Dictionary<string, object> lExercise in (object[])learningPath(pTrainee)["exercises"])
			{
				if ((string)lExercise["id"] == pResult["exerciseId"] as string)
				{
					object lTries;
					var lAll = new ArrayList(lExercise.TryGetValue("tries", out lTries) ? (ICollection)lTries : new object[0]) { pResult };
					lExercise["tries"] = lAll.ToArray();
					if (pResult["status"] as string == "SUCCEED")
					{
						lExercise["status"] = "SUCCEED";
					}
				}
			}
			return pResult;
		}
	}
}
