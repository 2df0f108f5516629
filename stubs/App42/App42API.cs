// Stand-in for the App42 cloud SDK: the entry points. Initialize starts a fresh local store (see
// Store.cs) in place of connecting to the hosted service; keys and logging are ignored.
using System;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public static class App42API
	{
		/// <summary>Discards everything held and reloads the file named by APP42_STORE, if it exists.</summary>
		public static void Initialize(string apiKey, string secretKey)
		{
			Store.Reset();
		}

		public static void EnableCrashEventHandler(bool enable)
		{
		}

		/// <summary>Every storage call names its database, so the default is not needed.</summary>
		public static void SetDbName(string dbName)
		{
		}

		public static ScoreBoardService BuildScoreBoardService()
		{
			return new ScoreBoardService();
		}

		public static StorageService BuildStorageService()
		{
			return new StorageService();
		}
	}

	public static class App42Log
	{
		public static void SetDebug(bool debug)
		{
		}
	}

	/// <summary>Receives the outcome of a call made with a callback; it is called on the calling thread.</summary>
	public interface App42CallBack
	{
		void OnSuccess(object response);

		void OnException(Exception exception);
	}
}
