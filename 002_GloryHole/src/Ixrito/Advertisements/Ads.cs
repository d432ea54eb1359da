/*
 * Loads and shows one interstitial ad per request, preferring Unity Ads and falling back to an
 * AdMob interstitial. LoadAd, ShowAd and the provider callbacks only set flags; Update steps
 * through IDLE, LOADING, LOADED and SHOWING. OnAdDone fires once per cycle whether the ad closed,
 * failed to load or was not ready, so callers can move on. CleanUp then detaches the AdMob
 * handlers.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

namespace Ixrito.Advertisements {
	public class Ads: MonoBehaviour {
		private bool _adDone;
		private bool _adLoaded;
		private bool _adFailed;
		private InterstitialAd _interstitial;
		/// <summary>
		/// The ID of the add zone defined in unity ads settings.
		/// </summary>
		public string UnityAdsID = "video";
		/// <summary>
		/// The admob ad uni idfor the android version of the app.
		/// </summary>
		public string AdMobAndroidID = string.Empty;
		/// <summary>
		/// The admob ad uni idfor the ios version of the app.
		/// </summary>
		public string AdMobiOSID = string.Empty;
		private PROVIDER _provider;
		public Action OnAdDone;
		private bool _loadAd;
		private bool _showAd;
		private STATE _state;
		
		enum STATE {
			LIMBO,
			IDLE,
			LOADING,
			LOADED,
			SHOWING
		};
		
		enum PROVIDER {
			UNITY_ADS,
			ADMOB
		};
		
		void Update () {
			
			switch ( _state ) {
			
				case STATE.LIMBO:
				
					// The first frame only moves to IDLE, so requests made before it wait one
					// frame.
					_state = STATE.IDLE;
					break;
					
				case STATE.IDLE:
				
					// A ShowAd without a prior LoadAd also starts loading; _showAd is kept, so the
					// ad shows as soon as it has loaded.
					if ( _loadAd || _showAd ) {
						_loadAd = false;
						
						Load ();
						_state = STATE.LOADING;
					}
					
					break;
					
				case STATE.LOADING:
					// Failure still reports done so the caller is not left waiting, and any
					// pending show request is dropped.
					if ( _adFailed ) {
						_adFailed = false;
						_showAd = false;
						
						if ( OnAdDone != null ) {
							OnAdDone ();
						}
						CleanUp ();
						_state = STATE.IDLE;
						
					} else if ( _adLoaded ) {
						_adLoaded = false;
						
						_state = STATE.LOADED;
					}
				
					break;
					
				case STATE.LOADED:
					if ( _showAd ) {
						_showAd = false;
						
						Show ();
						_state = STATE.SHOWING;
					}
				
					break;
		
				case STATE.SHOWING:
				
					if ( _adDone ) {
						_adDone = false;
						
						if ( OnAdDone != null ) {
							OnAdDone ();
						}
						CleanUp ();
						_state = STATE.IDLE;
					}
					break;
					
			}
		}
		
		private void Load() {
		
			// Unity Ads counts as loaded at once when it is initialized and the zone is ready.
			// Otherwise an AdMob interstitial is requested with the Android unit ID, and its
			// handlers report the result. With neither available, the load is marked failed.
			if ( UnityAdsID != null && UnityAdsID.Length > 0 && Advertisement.isInitialized && Advertisement.IsReady( UnityAdsID ) ) {
				
				_provider = PROVIDER.UNITY_ADS;
				_adLoaded = true;
				
			} else if ( AdMobAndroidID != null && AdMobAndroidID.Length > 0 ) {
				
				_interstitial = new InterstitialAd( AdMobAndroidID );
				_interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
				_interstitial.OnAdLoaded += HandleInterstitialLoaded;
				_interstitial.OnAdClosed += HandleInterstitialClosed;
				_adLoaded = false;
				_interstitial.LoadAd( this.createAdRequest());
				_provider = PROVIDER.ADMOB;
				
			} else {
				
				_adFailed = true;
				
			}
		}
		
		private void CleanUp() {
			
			if ( _interstitial != null ) {
				_interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
				_interstitial.OnAdLoaded -= HandleInterstitialLoaded;
				_interstitial.OnAdClosed -= HandleInterstitialClosed;
				_interstitial = null;
			}
		}
		
		private void HandleInterstitialLoaded(object sender, EventArgs args) {
			_adLoaded = true;
		}

		private void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			_adFailed = true;
		}
		
		private void HandleInterstitialClosed(object sender, EventArgs args) {
			_adDone = true;
		}
		
		private void Show() {
			
			switch ( _provider ) {
			
				case PROVIDER.UNITY_ADS:
				
					// Readiness is checked again because it may change between load and show; if
					// it is gone, done is set so SHOWING ends on the next frame.
					if ( Advertisement.isInitialized && Advertisement.IsReady( UnityAdsID ) ) {
			
						_adDone = false;
						Advertisement.Show ( UnityAdsID, new ShowOptions { resultCallback = AdDone });

					} else {
						_adDone = true;
					}
					
					break;
					
				case PROVIDER.ADMOB:
				
					if ( _interstitial.IsLoaded() ) {
						_adDone = false;
						_interstitial.Show();
					} else {
						_adDone = true;
					}
					break;
			}
		}
		
		/// <summary>
		/// Any result, including skipped or failed, counts as done.
		/// </summary>
		private void AdDone( ShowResult result ) {
			_adDone = true;
		}

		private AdRequest createAdRequest() {
			// Tagged with the keyword "game" and not flagged as child-directed.
			return new AdRequest.Builder ().AddKeyword ("game").TagForChildDirectedTreatment(false).Build ();
		}
		
		public void ShowAd() {
			
			_showAd = true;
		}
		
		public void LoadAd() {
			
			_loadAd = true;
		}
	}
}
