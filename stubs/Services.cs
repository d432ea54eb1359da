// Stand-ins for the services the game calls: the platform's leaderboards and sign-in (the engine's
// Social API, UnityEngine), the Unity Ads SDK (UnityEngine.Advertisements) and the AdMob SDK
// (GoogleMobileAds.Api). Blank ads and a local board; each prints one line for what it does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class LocalUser {
		public bool authenticated;
		// Signs in at once.
		public void Authenticate( Action<bool> callback ) {
			authenticated = true;
			Console.WriteLine( "signed in" );
			callback( true );
		}
	}

	public static class Social {
		public static LocalUser localUser = new LocalUser();
		static readonly Dictionary<string, long> _best = new Dictionary<string, long>();
		// Keeps each board's best score.
		public static void ReportScore( long score, string board, Action<bool> callback ) {
			_best[board] = Math.Max( score, _best.GetValueOrDefault( board ) );
			Console.WriteLine( "score reported: board " + board + ": " + score );
			callback( true );
		}
		public static void ShowLeaderboardUI() {
			Console.WriteLine( "leaderboards shown:" + string.Concat( _best.Select( b => " board " + b.Key + " best " + b.Value ) ) );
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }

	// A blank ad: ready once initialized; showing it reports Finished.
	public static class Advertisement {
		public static bool isInitialized;
		public static void Initialize( string gameId, bool testMode ) {
			isInitialized = true;
			Console.WriteLine( "unity ads initialized: " + gameId );
		}
		public static bool IsReady( string zone ) => isInitialized;
		public static void Show( string zone, ShowOptions options ) {
			Console.WriteLine( "ad shown: unity ads " + zone );
			options.resultCallback( ShowResult.Finished );
		}
	}
}

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public Builder AddKeyword( string keyword ) => this;
			public Builder TagForChildDirectedTreatment( bool tag ) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {}

	// A blank interstitial: it loads; showing it closes it.
	public class InterstitialAd {
		readonly string _adUnitId;
		bool _loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public InterstitialAd( string adUnitId ) { _adUnitId = adUnitId; }
		public void LoadAd( AdRequest request ) {
			_loaded = true;
			OnAdLoaded?.Invoke( this, EventArgs.Empty );
		}
		public bool IsLoaded() => _loaded;
		public void Show() {
			Console.WriteLine( "ad shown: admob " + _adUnitId );
			_loaded = false;
			OnAdClosed?.Invoke( this, EventArgs.Empty );
		}
	}
}
