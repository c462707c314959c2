/*
 * Builds the JSON payloads exchanged with the interface for network status, sound volume, user
 * name, locale text and unsupported exercises. Each static class pairs its key constants with a
 * BuildData method, and the sound class also reads a volume back with ExtractData; callers wrap
 * the returned node in a UI message themselves.
 */
using Quarevo.Locale;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.StateMachine
{
	//FROM SIMULATOR TO INTERFACE
	public static class UI_MSG_NETWORK_STATUS
	{
		public static readonly string C_CONNECTED_S_KEY = "CONNECTED";
		public static readonly string C_LOCAL_S_KEY = "LOCAL";

		public static JSONNode BuildData(bool pConnected, bool pLocal)
		{
			JSONClass lData = new JSONClass();
			lData.Add(C_CONNECTED_S_KEY, (JSONData)pConnected);
			lData.Add(C_LOCAL_S_KEY, (JSONData)pLocal);
			return lData;
		}
	}

	//FROM SIMULATOR TO INTERFACE
	//FROM INTERFACE TO SIMULATOR
	public static class UI_MSG_SOUND_STATUS
	{
		public static readonly string C_VALUE_S_KEY = "VALUE";		
		/// <summary>
		/// The read key has the same text as the send key, so a payload made by BuildData can be
		/// read back by ExtractData.
		/// </summary>
		public static readonly string C_VALUE_R_KEY = "VALUE";

		public static JSONNode BuildData(int pVolume)
		{
			JSONClass lData = new JSONClass();
			lData.Add(C_VALUE_S_KEY, (JSONData)pVolume);
			return lData;
		}

		public static void ExtractData(JSONNode pData, ref int pVolume)
		{
			pVolume = pData[C_VALUE_R_KEY].AsInt;
		}
	}

	//FROM SIMULATOR TO INTERFACE
	public static class UI_MSG_USER_STATUS
	{
		public static readonly string C_NAME_S_KEY = "NAME";

		public static JSONNode BuildData(MbUser pUser, MbLocale pLocale)
		{
			JSONClass lData = new JSONClass();			

			// The name sent is the result of TranslateLocalUserName for the given locale, not a
			// raw field of the user.
			string lDisplayedName = WFComConstants.TranslateLocalUserName(pUser, pLocale);
			lData.Add(C_NAME_S_KEY, (JSONData)lDisplayedName);

			return lData;
		}
	}

	//FROM SIMULATOR TO INTERFACE
	public static class UI_MSG_LOCALE
	{
		public static readonly string C_LOCALE_S_KEY = "LOCALE";

		public static JSONNode BuildData(MbLocale pLocale)
		{
			JSONClass lData = new JSONClass();

			// Each locale pair becomes one top-level entry, with element 0 as the key and element
			// 1 as the text.
			foreach (var lPair in pLocale.getValues())
			{
				lData.Add(lPair[0], (JSONData)lPair[1]);
			}
			// Upper-cased loaded locale name, for example "fr" becomes "FR"; the whole map is then
			// nested under LOCALE, giving {LOCALE:{..., CURRENT_LOCALE:"FR"}}.
			lData.Add("CURRENT_LOCALE", (JSONData)pLocale.getLoadedLocale().ToUpper()); //name of the appropriate file

			JSONClass lData2 = new JSONClass();
			lData2.Add(C_LOCALE_S_KEY, lData);

			return lData2;
		}
	}

    public static class UI_MSG_UNSUPPORTED_EXERCISE
    {
        public static readonly string C_SIMU_S_KEY = "SIMU";

        public static JSONNode BuildData(string pSimulatorId)
        {
            JSONClass lData = new JSONClass();
            lData.Add(C_SIMU_S_KEY, (JSONNode)pSimulatorId);

            return lData;
        }
    }
}
