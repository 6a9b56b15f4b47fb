/*
 * Holds the player's settings and unlocked features in PlayerPrefs under fixed keys, read fresh on
 * every get. The preview hint count lives instead as a balance in the Soomla store inventory. The
 * private fields only mirror the last value read or written.
 */
using System;
using UnityEngine;
using Soomla.Store;

/// <summary>
/// player class
/// </summary>

namespace timetrap.player
{
	public class Player 
	{
		private string _playerName;
		public int NubScenesBetweenADs = 3;					//after x current levels AD will appiar to user
		private bool _firstLaunch;
		private bool _FeatureNoAds;
		private bool _FeatureFastHint;
		private bool _FeatureSkip;
		private int _scenesPlayedFromLastAD;
		private string _whiteBox;
		private float _menuScrollBar;
		private float _MusicVolume;
		private float _SoundVolume;

		// Server related properties
		public string PlayerName { get { return this._playerName; } }

		//game related properties
		public bool FirstLaunch
		{
			get
			{
				// First launch means the key is absent, so any write to FirstLaunch, even true,
				// makes later reads return false.
				bool hasKeyFirstLaunch = !(PlayerPrefs.HasKey("FirstLaunch"));
				Debug.Log ("TIMETRAP Player : HasKey(\"FirstLaunch\") = " + hasKeyFirstLaunch.ToString ());

				return hasKeyFirstLaunch;
			}
			set
			{
				PlayerPrefs.SetInt ("FirstLaunch", Convert.ToInt32(value));
			}
		}
		
		public bool FeatureNoAds
		{
			get
			{
				if(PlayerPrefs.HasKey("NoAds"))
				{
					// A stored nonzero int reads as true; a missing key reads as false.
					return Convert.ToBoolean (PlayerPrefs.GetInt ("NoAds"));
				}

				return false;

			}
			
			set
			{
				PlayerPrefs.SetInt ("NoAds", Convert.ToInt32(value));
			}
			
		}
		
		public bool FeatureFastHint
		{
			get
			{
				if(PlayerPrefs.HasKey("FastHint"))
				{
					return Convert.ToBoolean (PlayerPrefs.GetInt ("FastHint"));
				}

				return false;
			}
			
			set
			{
				PlayerPrefs.SetInt ("FastHint", Convert.ToInt32(value));
			}
		}
		
		public bool FeatureSkip
		{
			get
			{
				if(PlayerPrefs.HasKey("Skip"))
				{
					return Convert.ToBoolean (PlayerPrefs.GetInt ("Skip"));
				}

				return false;
			}
			
			set
			{
				PlayerPrefs.SetInt ("Skip", Convert.ToInt32(value));
			}
		}

		public int FeaturePreviewHint
		{
			get
			{
				// The count comes from the store balance, so it also reflects gives and takes made
				// elsewhere through StoreInventory.
				return StoreInventory.GetItemBalance(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID);
			}
			
			set
			{
				int currCount = StoreInventory.GetItemBalance(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID);
				// When both the current and the requested counts exceed 536870911, the balance is
				// left untouched.
				if((currCount > 536870911) && (value > 536870911))
				{

				}
				else
				{
					// Only the difference is applied: current 3 and value 5 gives 2 items, while
					// value 1 takes 2.
					int dif = value - currCount;

					if (dif < 0)
					{
						StoreInventory.TakeItem(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID, -dif);
					}
					else if (dif > 0)
					{
						StoreInventory.GiveItem(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID, dif);
					}

					Debug.Log("TIMETRAP : FeaturePreviewHint value = " + value + " | currCount = " + currCount + "| now = "+StoreInventory.GetItemBalance(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID));
				}
			}
		}

		public void TakePreviewHint(int count)
		{
			// count is passed straight to the store with no range check.
			StoreInventory.TakeItem(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID, count);
		}

		public void AddPreviewHint(int count)
		{
			// Zero or negative counts change nothing and are only logged.
			if (count > 0)
			{
				StoreInventory.GiveItem(TimeTrapStoreAssets.IAPData_PreviewHint.ItemID, count);
			}
			else
			{
				Debug.Log ("TIMETRAP Player : AddPreviewHint - count < 0");
			}
		}

		public int ScenesPlayedFromLastAD
		{
			get
			{
				// A missing key reads as 0 and is not written back.
				_scenesPlayedFromLastAD = PlayerPrefs.GetInt ("ScenesPlayedFromLastAD", 0);
				return _scenesPlayedFromLastAD;
			}
			
			set
			{
				PlayerPrefs.SetInt ("ScenesPlayedFromLastAD", value);
			}
		}

		public string WhiteBox
		{
			get
			{
				// The first read stores "lvl1", so a read alone persists the default.
				if (!PlayerPrefs.HasKey ("WhiteBox")) {
					PlayerPrefs.SetString ("WhiteBox", "lvl1");
				}
				return PlayerPrefs.GetString ("WhiteBox");
			}
			
			set
			{
				_whiteBox = value;
				PlayerPrefs.SetString ("WhiteBox", _whiteBox);
			}
		}

		public float MenuScrollBar
		{
			get
			{
				if (!PlayerPrefs.HasKey ("MenuScrollBar")) {
					PlayerPrefs.SetFloat ("MenuScrollBar", 0);
				}
				return PlayerPrefs.GetFloat ("MenuScrollBar");
			}
			
			set
			{
				_menuScrollBar = value;
				PlayerPrefs.SetFloat ("MenuScrollBar", _menuScrollBar);
			}
		}

		public float MusicVolume
		{
			get
			{
				// A missing key reads as 0.5 but is not stored.
				_MusicVolume = PlayerPrefs.GetFloat ("MusicVolume", (float)0.5);
				return _MusicVolume;
			}
			
			set
			{
				PlayerPrefs.SetFloat ("MusicVolume", value);
			}
		}

		public float SoundVolume
		{
			get
			{
				_SoundVolume = PlayerPrefs.GetFloat ("SoundVolume", (float)0.5);
				return _SoundVolume;
			}
			
			set
			{
				PlayerPrefs.SetFloat ("SoundVolume", value);
			}
		}
	}
}
