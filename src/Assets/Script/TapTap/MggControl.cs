/*
 * Holds the ad configuration parsed from a JSON string and decides when each kind of ad may be
 * shown. setMggManageAdInterface supplies the manager first. analysisMggControlData then copies
 * the parsed switches, frequency limits, ratios and semicolon-separated ad IDs into fields and
 * calls Init, which has the manager's ad object for each enabled kind start loading. Ad objects
 * read the ID arrays back from this shared singleton, and their callbacks add to bannerCloseNum.
 * Callers ask a flag method whether an ad is loaded and then call the matching show method, which
 * applies counters and millisecond timestamps kept in private fields.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
namespace GarlaDex
{
	/// <summary>
	/// One shared instance is reached through Instance; the public fields let the ad objects and
	/// callers read the configuration and, for bannerCloseNum, change it directly.
	/// </summary>
	public class MggControl
	{
		private string TAG = "GARLADEX-Mini-Mgg:";

		/// <summary>
		/// Created by the Instance getter on first access.
		/// </summary>
		private static MggControl instance;

		private MggManageAdInterface mggManageAd;

		/// <summary>
		/// Keeps the whole parsed configuration; the public fields below are copies of its values
		/// taken in analysisMggControlData.
		/// </summary>
		public AdvertParams advertParams;

		public bool isAdSwitch = false;

		public bool splashSwitch = false;

		public bool nativeSplashSwitch = false;

		public bool bannerSwitch = false;

		public bool nativeBannerSwitch = false;

		public int loadIntervalTime = 0;

		public int refreshRate = 30;

		public string priority;

		/// <summary>
		/// Zero means no cap; otherwise banner show and hide stop once bannerCloseNum is greater
		/// than this value.
		/// </summary>
		public int bannermaxCloseNum = 0;

		public bool intersSwitch = false;

		public bool intersVideoSwitch=false;

		public bool nativeIntersSwitch = false;

        public bool nativeBigSwitch = false;

		public int interstStartNum = 0;

		public int interstIntervalNum = 0;

		public int interstIntervalTime = 0;

		public bool interstEnableSwitch = false;

		public int intersRatio = 0;

		public int nativeIntersRatio = 0;

		public int intersVideoRatio = 0;
		public int incentiveVideoRatio = 0;

		public int splashAdvertRatio = 0;

		public bool delayedSwitch = false;

		public int ejectionTime = 0;

		public int ejectionEndTime = 0;

		public int ejectionInterval = 0;

		public bool videoSwitch = false;

		public bool videoEnableSwitch = false;

		public int videoStartNum = 0;

		public int videolimitNum = 0;

		public int videoIntervalTime = 0;
        public bool floatSwitch = false;
        public bool nativeLucencySwitch = false;
        public string[] bannerAdvertId;

		public string[] intersAdvertId;

		public string[] incentiveVideoAdvertId;

		public string[] nativeBannerAdvertId;

		public string[] nativeIntersAdvertId;

		public string[] nativeBigPictureAdvertId;

        public string[] floatIconAdvertId;

        public bool customSwitch = false;


		/// <summary>
		/// Counts banner closes: hideBnner adds one per call that gets past the cap check, and
		/// MggAdInterface.AdCallback adds one on each banner close event.
		/// </summary>
		public int bannerCloseNum = 0;

		/// <summary>
		/// Number of showInterst calls so far, counted whether or not an ad was shown; drives the
		/// start-count and every-Nth rules.
		/// </summary>
		private int InStartNum = 0;

		/// <summary>
		/// Delay in seconds before an interstitial is shown; it keeps its last value, so a show
		/// that skips the random draw reuses the previous delay, which is 0 until the first draw.
		/// </summary>
		private float delayedtime = 0;

		/// <summary>
		/// Unix time in milliseconds of the last interstitial that passed the rules; 0 means none
		/// yet, which lets the first one through the time-gap check.
		/// </summary>
		private long Inlasttime = 0;

		/// <summary>
		/// Counts showHiddenVideo calls, shown or not; it is only incremented.
		/// </summary>
		private int VdStartNum = 0;

		/// <summary>
		/// Number of hidden videos actually shown, compared against videolimitNum.
		/// </summary>
		private int VdCount = 0;

		/// <summary>
		/// Unix time in milliseconds of the last hidden video shown; 0 means none yet.
		/// </summary>
		private long Vdlasttime = 0;

		/// <summary>
		/// Kind of interstitial picked by the last getIntersFlag call; showInterst shows this kind,
		/// so the flag call must come first to move it off the default.
		/// </summary>
		private string interstFalg = "inters";

		public static MggControl Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MggControl();
				}

				return instance;
			}
		}

        /// <summary>
        /// Needed before analysisMggControlData, since Init and every show and flag method call
        /// MggAd on this manager.
        /// </summary>
        public void setMggManageAdInterface(MggManageAdInterface mggManage)
        {
            mggManageAd = mggManage;
            Debug.Log(TAG + "setMggManageAdInterface-----------" + mggManageAd?.ToString());
        }

        public MggControl()
		{
		}

		/// <summary>
		/// Parses the JSON with LitJson into AdvertParams and, only when advertSwitch is true,
		/// copies its values into the fields and initialises the ads. Empty input returns at once.
		/// Any exception, such as a parse failure or an unset manager reached in Init, is caught
		/// and logged rather than thrown to the caller; fields assigned before the failure keep
		/// their new values.
		/// </summary>
		public void analysisMggControlData(string jsonstr)
		{
			try
			{
				if (string.IsNullOrEmpty(jsonstr))
				{
					return;
				}

				Debug.Log(TAG + "MggControl" + jsonstr);
				advertParams = JsonMapper.ToObject<AdvertParams>(jsonstr);
				// When the parse yields null or advertSwitch is false, only a log line is written
				// and isAdSwitch and the other fields are left as they were.
				if (advertParams != null && advertParams.advertSwitch)
				{
					if (advertParams.advertSwitch)
					{
						this.isAdSwitch = true;
						this.customSwitch = this.advertParams.adSwitch.customSwitch;
						this.splashSwitch = this.advertParams.adSwitch.splashSwitch;
						this.nativeSplashSwitch = this.advertParams.adSwitch.nativeSplashSwitch;
						this.bannerSwitch = this.advertParams.adSwitch.bannerSwitch;
						this.nativeBannerSwitch = this.advertParams.adSwitch.nativeBannerSwitch;
						// Each control block is optional: a missing block leaves the matching
						// fields at their previous or default values, e.g. refreshRate stays 30.
						if (this.advertParams.adBannerControl != null)
						{
							this.refreshRate = this.advertParams.adBannerControl.refreshRate;
							this.loadIntervalTime = this.advertParams.adBannerControl.loadIntervalTime;
							this.priority = this.advertParams.adBannerControl.priority;
							this.bannermaxCloseNum = this.advertParams.adBannerControl.maxCloseNum;
						}

						this.intersSwitch = this.advertParams.adSwitch.intersSwitch;
						this.intersVideoSwitch = this.advertParams.adSwitch.intersVideoSwitch;
						this.nativeIntersSwitch = this.advertParams.adSwitch.nativeIntersSwitch;
                        this.nativeBigSwitch = this.advertParams.adSwitch.nativeBigSwitch;
                        if (this.advertParams.adIntersControl != null)
						{
							this.interstStartNum = this.advertParams.adIntersControl.startNum;
							this.interstIntervalNum = this.advertParams.adIntersControl.intervalNum;
							this.interstIntervalTime = this.advertParams.adIntersControl.intervalTime;
						}

						if (this.advertParams.adCombineControl != null)
						{
							this.interstEnableSwitch = this.advertParams.adCombineControl.enableSwitch;
							this.intersRatio = this.advertParams.adCombineControl.intersRatio;
							this.nativeIntersRatio = this.advertParams.adCombineControl.nativeIntersRatio;
							this.intersVideoRatio = this.advertParams.adCombineControl.intersVideoRatio;
							this.incentiveVideoRatio = this.advertParams.adCombineControl.incentiveVideoRatio;
							this.splashAdvertRatio = this.advertParams.adCombineControl.splashAdvertRatio;
						}

						if (this.advertParams.adCombineDelayed != null)
						{
							this.delayedSwitch = this.advertParams.adCombineDelayed.delayedSwitch;
							this.ejectionTime = this.advertParams.adCombineDelayed.ejectionTime;
							this.ejectionEndTime = this.advertParams.adCombineDelayed.ejectionEndTime;
							this.ejectionInterval = this.advertParams.adCombineDelayed.ejectionInterval;
						}

                        this.videoSwitch = this.advertParams.adSwitch.videoSwitch;
                        if (this.advertParams.adIncentiveVideoControl != null)
                        {
                            this.videoEnableSwitch = this.advertParams.adIncentiveVideoControl.enableSwitch;
                            this.videoStartNum = this.advertParams.adIncentiveVideoControl.startNum;
                            this.videolimitNum = this.advertParams.adIncentiveVideoControl.limitNum;
                            this.videoIntervalTime = this.advertParams.adIncentiveVideoControl.intervalTime;
                        }
                        
                        this.floatSwitch = this.advertParams.adSwitch.floatSwitch;
						this.nativeLucencySwitch = this.advertParams.adSwitch.nativeLucencyAdvertSwitch;
						// Each ID string is split on ';' and shuffled, e.g. "a;b;c" gives a
						// three-item array in random order; a null or empty string leaves the
						// previous array in place.
						if (this.advertParams.advertIdMini != null)
						{
							string bannerID = this.advertParams.advertIdMini.bannerAdvertId;
							if (!string.IsNullOrEmpty(bannerID))
							{
								this.bannerAdvertId = this.shuffleIds(bannerID.Split(';'));
							}

							string intersID = this.advertParams.advertIdMini.intersAdvertId;
							if (!string.IsNullOrEmpty(intersID))
							{
								this.intersAdvertId = this.shuffleIds(intersID.Split(';'));
							}

							string incentiveID = this.advertParams.advertIdMini.incentiveVideoAdvertId;
							if (!string.IsNullOrEmpty(incentiveID))
							{
								this.incentiveVideoAdvertId = this.shuffleIds(incentiveID.Split(';'));
							}

							string nativeBannerID = this.advertParams.advertIdMini.nativeBannerAdvertId;
							if (!string.IsNullOrEmpty(nativeBannerID))
							{
								this.nativeBannerAdvertId = this.shuffleIds(nativeBannerID.Split(';'));
							}

							string nativeIntersID = this.advertParams.advertIdMini.nativeIntersAdvertId;
							if (!string.IsNullOrEmpty(nativeIntersID))
							{
								this.nativeIntersAdvertId = this.shuffleIds(nativeIntersID.Split(';'));
							}

							string nativebigID = this.advertParams.advertIdMini.nativeBigPictureAdvertId;
							if (!string.IsNullOrEmpty(nativebigID))
							{
								this.nativeBigPictureAdvertId = this.shuffleIds(nativebigID.Split(';'));
							}

							string floaticonID = this.advertParams.advertIdMini.floatIconAdvertId;
							if (!string.IsNullOrEmpty(floaticonID))
							{
								this.floatIconAdvertId = this.shuffleIds(floaticonID.Split(';'));
							}
						}
                        // Runs last because each ad object's Init copies the ID arrays set just
                        // above from this singleton.
                        this.Init();
					}
				}
				else
				{
					Debug.Log(TAG + "Adall--------No");
				}
			}
			catch (System.Exception e)
			{
				Debug.Log(TAG + "Exception-analysisMggControlData:" + e);
			}
		}

		/// <summary>
		/// For each enabled switch, asks the manager for that kind's ad object and calls its Init
		/// with the matching MggAdType; the ?. skips kinds for which MggAd returns null.
		/// </summary>
		private void Init(){
			Debug.Log(TAG + "InitAD--------->"+this.isAdSwitch);
			if (this.isAdSwitch)
			{
				if (this.splashSwitch)
				{
					mggManageAd.MggAd(MggAdType.Splash)?.Init(MggAdType.Splash);
				}
				if (this.nativeSplashSwitch)
				{
					mggManageAd.MggAd(MggAdType.NativeSplash)?.Init(MggAdType.NativeSplash);
				}
				if (this.bannerSwitch)
				{
					mggManageAd.MggAd(MggAdType.Banner)?.Init(MggAdType.Banner);
				}
				if (this.nativeBannerSwitch)
				{
					mggManageAd.MggAd(MggAdType.NativeBanner)?.Init(MggAdType.NativeBanner);
				}
				if (this.intersSwitch)
				{
					mggManageAd.MggAd(MggAdType.Interst)?.Init(MggAdType.Interst);
				}
                if (this.intersVideoSwitch)
                {
                    mggManageAd.MggAd(MggAdType.InterstVideo)?.Init(MggAdType.InterstVideo);
                }
				if (this.nativeIntersSwitch)
				{
					mggManageAd.MggAd(MggAdType.NativeInterst)?.Init(MggAdType.NativeInterst);
				}
                if (this.videoSwitch)
                {
                    mggManageAd.MggAd(MggAdType.Reward)?.Init(MggAdType.Reward);
                    // The hidden video is only initialised under videoSwitch, and it draws its IDs
                    // from the same incentive video list as the reward ad.
                    if (this.videoEnableSwitch)
                    {
                        mggManageAd.MggAd(MggAdType.HiddenVideo)?.Init(MggAdType.HiddenVideo);
                    }
                }
                if (this.nativeBigSwitch)
                {
                    mggManageAd.MggAd(MggAdType.NativeBig)?.Init(MggAdType.NativeBig);
                }
                if (this.floatSwitch)
				{
					mggManageAd.MggAd(MggAdType.FloatIcon)?.Init(MggAdType.FloatIcon);
				}
				if (this.nativeLucencySwitch)
				{
					mggManageAd.MggAd(MggAdType.NativeLucency)?.Init(MggAdType.NativeLucency);
				}
            }
		}

		public void showSplash()
		{
			
		}

		/// <summary>
		/// Shows one banner: the native banner when priority is "nativeBanner" and its switch is
		/// on, otherwise the normal banner if bannerSwitch is on; nothing once the close cap is
		/// passed.
		/// </summary>
		public void showBnner(string msg)
		{
			Debug.Log(TAG + "showBnner--------->" + this.priority);
			// With bannermaxCloseNum 3 this blocks once bannerCloseNum reaches 4; hideBnner at a
			// count of 3 still passes and raises it to 4.
			if (this.bannermaxCloseNum!=0&&this.bannerCloseNum > this.bannermaxCloseNum)
			{
				Debug.Log(TAG + "showBnner--------->End:" + this.bannerCloseNum+"=="+ this.bannermaxCloseNum);
				return;
			}

			if (this.priority == "nativeBanner" && this.nativeBannerSwitch)
			{
				mggManageAd.MggAd(MggAdType.NativeBanner)?.show(msg);
				return;
			}

			if (this.bannerSwitch)
			{
				mggManageAd.MggAd(MggAdType.Banner)?.show(msg);
			}
		}

		/// <summary>
		/// Hides whichever banner kind showBnner would pick, using the same cap and priority rules.
		/// </summary>
		public void hideBnner()
		{
			Debug.Log(TAG + "hideBnner--------->" + this.priority);
			if (this.bannermaxCloseNum!=0&&this.bannerCloseNum > this.bannermaxCloseNum)
			{
				Debug.Log(TAG + "hideBnner--------->End:" + this.bannerCloseNum + "==" + this.bannermaxCloseNum);
				return;
			}

			// Counted before the hide is requested, and even when neither banner switch is on.
			this.bannerCloseNum += 1;
			if (this.priority == "nativeBanner" && this.nativeBannerSwitch)
			{
				mggManageAd.MggAd(MggAdType.NativeBanner)?.hide();
				return;
			}

			if (this.bannerSwitch)
			{
				mggManageAd.MggAd(MggAdType.Banner)?.hide();
			}
		}

		/// <summary>
		/// Picks the interstitial kind for this round through getInterstControl, stores it in
		/// interstFalg for showInterst, and reports whether that kind is ready; "splashAdvert" is
		/// always reported ready.
		/// </summary>
		public bool getIntersFlag()
		{
			bool Flag = false;
			this.interstFalg = this.getInterstControl();
			switch (this.interstFalg)
			{
				case "inters":
					Flag = mggManageAd.MggAd(MggAdType.Interst)!=null?mggManageAd.MggAd(MggAdType.Interst).isLoad() : false;
					break;
				case "nativeInters":
					Flag = this.getNativeIntersFlag();
					break;
                case "intersVideo":
                    Flag = this.getIntersVideoFlag();
                    break;
				case "incentiveVideo":
					Flag = this.getHiddenVideoFlag();
					break;
				case "splashAdvert":
					Flag = true;
					break;
			}
			Debug.Log(TAG + "getIntersFlag--------->" + Flag);
			return Flag;
		}

		/// <summary>
		/// Shows the interstitial kind chosen by the last getIntersFlag call when three rules pass,
		/// then counts the call in InStartNum either way.
		/// </summary>
		public void showInterst()
		{
			Debug.Log(TAG + "showInterst--------->" + this.interstFalg);
			long currenttime = getTimeLong();
			// Rules in order: InStartNum has reached interstStartNum, the call number is a
			// multiple of interstIntervalNum (0 turns this off), and more than interstIntervalTime
			// seconds have passed since the last success. With start 2 and interval 3, calls 3, 6
			// and 9 pass the first two rules, counting from 0.
			if (this.InStartNum >= this.interstStartNum)
			{
				if (this.interstIntervalNum == 0 || this.InStartNum % this.interstIntervalNum == 0)
				{
					// Timestamps are in milliseconds, so the seconds setting is multiplied by
					// 1000.
					if (this.Inlasttime == 0 || currenttime - this.Inlasttime > this.interstIntervalTime * 1000)
					{
						Debug.Log(TAG + "showInterst--------->Success:" + this.interstFalg);
						// Stored before the delayed show runs, so the time gap counts from when
						// the rules passed.
						this.Inlasttime = getTimeLong();
						if (this.delayedSwitch)
						{
							// A new random delay is drawn only on every ejectionInterval-th call
							// (0 means every call) and only when ejectionEndTime is non-zero.
							if (this.ejectionInterval == 0 || this.InStartNum % this.ejectionInterval == 0)
							{
								if (this.ejectionEndTime != 0)
								{
									System.Random ro = new System.Random();
									// Next excludes its upper bound and the result is divided by
									// 1000, so ejectionTime 1000 and ejectionEndTime 3000 give a
									// delay from 1.0 up to 2.999 seconds.
									delayedtime = (float)ro.Next(this.ejectionTime, this.ejectionEndTime) / 1000;
								}
							}
						}

						// The delegate reads interstFalg when it runs, not when it is scheduled,
						// so a getIntersFlag call in between changes which kind is shown.
						HttpRequest.Instance.setDelayTime(this.delayedtime, 1, delegate
						{
							switch (this.interstFalg)
							{
								case "inters":
									mggManageAd.MggAd(MggAdType.Interst)?.show();
									break;
								case "nativeInters":
									this.showNativeInters();
									break;
								case "intersVideo":
									this.showIntersVideo();
									break;
								case "incentiveVideo":
									// The "incentiveVideo" kind shows the hidden video directly,
									// outside the count and time limits of showHiddenVideo.
									mggManageAd.MggAd(MggAdType.HiddenVideo)?.show();
									break;
								case "splashAdvert":
									this.showSplash();
									break;
							}

						});
					}
				}
			}

			this.InStartNum++;

			
        }

		/// <summary>
		/// Returns "inters" unless interstEnableSwitch is on and at least one ratio is positive;
		/// then it draws one of the kinds with a positive ratio, weighted by those ratios.
		/// </summary>
		private string getInterstControl()
		{
			string result = "inters";
			if (this.interstEnableSwitch)
			{
				Dictionary<string, int> temp = new Dictionary<string, int>();
				if (this.intersRatio > 0)
				{
					temp.Add("inters", this.intersRatio);
				}
				if (this.nativeIntersRatio > 0)
				{
					temp.Add("nativeInters", this.nativeIntersRatio);
				}
                if (this.intersVideoRatio > 0)
                {
                    temp.Add("intersVideo", this.intersVideoRatio);
                }
				if (this.incentiveVideoRatio > 0)
				{
					temp.Add("incentiveVideo", this.incentiveVideoRatio);
				}
				if (this.splashAdvertRatio > 0)
				{
					temp.Add("splashAdvert", this.splashAdvertRatio);
				}
				if (temp.Count > 0)
				{
					int total = 0;
					foreach (var item in temp)
					{
						total += item.Value;
					}
					System.Random ro = new System.Random();
					// num falls in 0 to total-1 and is compared with each weight in turn, being
					// reduced by that weight when larger. With inters 30 walked before
					// nativeInters 70, total is 100; num 30 picks inters, while num 31 drops to 1
					// and picks nativeInters.
					int num = ro.Next(0, total);
					foreach (var item in temp)
					{
						if (num <= item.Value)
						{
							result = item.Key;
							break;
						}
						else
						{
							num -= item.Value;
						}
					}
				}
			}
			Debug.Log(TAG + "getInterstControl--------->" + this.interstEnableSwitch + "==" + result);
			return result;
		}

		/// <summary>
		/// The result comes from the NativeInterst ad's isLoad, or is false when MggAd returns null
		/// for that kind.
		/// </summary>
		public bool getNativeIntersFlag()
		{
			bool Flag = false;
			if (!this.nativeIntersSwitch)
			{
				Flag = false;
			}
			if (mggManageAd.MggAd(MggAdType.NativeInterst)==null)
			{
				Flag = false;
			}
			else
			{
				Flag = mggManageAd.MggAd(MggAdType.NativeInterst).isLoad();
			}
            

			Debug.Log(TAG + "getNativeIntersFlag--------->" + Flag);
			return Flag;
		}

		/// <summary>
		/// Shows the native interstitial only while nativeIntersSwitch is on; showInterst calls
		/// this for the "nativeInters" kind.
		/// </summary>
		public void showNativeInters()
		{
			Debug.Log(TAG + "showNativeInters--------->" + this.nativeIntersSwitch);
			if (this.nativeIntersSwitch)
			{
				mggManageAd.MggAd(MggAdType.NativeInterst)?.show();
			}
		}

		/// <summary>
		/// The result comes from the InterstVideo ad's isLoad, or is false when MggAd returns null;
		/// getIntersFlag uses it for the "intersVideo" kind.
		/// </summary>
		public bool getIntersVideoFlag()
		{
			bool Flag = false;
			if (!this.intersVideoSwitch)
			{
				Flag = false;
			}
			if (mggManageAd.MggAd(MggAdType.InterstVideo)==null)
			{
				Flag = false;
			}
			else
			{
				Flag = mggManageAd.MggAd(MggAdType.InterstVideo).isLoad();
			}


			Debug.Log(TAG + "getIntersVideoFlag--------->" + Flag);
			return Flag;
		}

		/// <summary>
		/// Shows the interstitial video only while intersVideoSwitch is on; showInterst calls this
		/// for the "intersVideo" kind.
		/// </summary>
		public void showIntersVideo()
		{
			Debug.Log(TAG + "showIntersVideo--------->" + this.intersVideoSwitch);
			if (this.intersVideoSwitch)
			{
				mggManageAd.MggAd(MggAdType.InterstVideo)?.show();
			}
		}


		/// <summary>
		/// Reports the reward ad's isLoad, or false when MggAd returns null; pair it with
		/// showReward.
		/// </summary>
		public bool getVideoFlag()
		{
			bool Flag = false;
			if (!this.videoSwitch)
			{
				Flag = false;
			}
			if (mggManageAd.MggAd(MggAdType.Reward)==null)
			{
				Flag = false;
			}
			else
			{
				Flag = mggManageAd.MggAd(MggAdType.Reward).isLoad();
			}

			Debug.Log(TAG + "getVideoFlag--------->" + Flag);
			return Flag;
		}

		/// <summary>
		/// Unlike showHiddenVideo, this applies no count or time limit, only videoSwitch.
		/// </summary>
		public void showReward()
		{
			Debug.Log(TAG + "showReward--------->" + this.videoSwitch);
			if (this.videoSwitch)
			{
				mggManageAd.MggAd(MggAdType.Reward)?.show();
			}
		}

		/// <summary>
		/// Readiness of the hidden video ad, which getIntersFlag also uses for the "incentiveVideo"
		/// interstitial kind.
		/// </summary>
		public bool getHiddenVideoFlag()
		{
			bool Flag = false;
			if (!this.videoSwitch || !this.videoEnableSwitch)
			{
				Flag = false;
			}
			if (mggManageAd.MggAd(MggAdType.HiddenVideo)==null)
			{
				Flag = false;
			}
			else
			{
				Flag = mggManageAd.MggAd(MggAdType.HiddenVideo).isLoad();
			}

			Debug.Log(TAG + "getHiddenVideoFlag--------->" + Flag);
			return Flag;
		}

		/// <summary>
		/// Shows the hidden video when both video switches are on, at most videolimitNum times (0
		/// means no limit) and more than videoIntervalTime seconds apart. VdCount and Vdlasttime
		/// change only on an actual show; with limit 2 and interval 30, two shows more than 30 s
		/// apart are allowed and none after.
		/// </summary>
		public void showHiddenVideo()
		{
			Debug.Log(TAG + "showHiddenVideo--------->" + this.videoEnableSwitch);
			long currenttime = getTimeLong();
			if (this.videoSwitch && this.videoEnableSwitch)
			{
				if (this.videolimitNum == 0 || this.VdCount < this.videolimitNum)
				{
					if (this.Vdlasttime == 0 || currenttime - this.Vdlasttime > this.videoIntervalTime * 1000)
					{
						Debug.Log(TAG + "showHiddenVideo--------->Success:" + this.videoEnableSwitch);
						mggManageAd.MggAd(MggAdType.HiddenVideo)?.show();
						this.VdCount++;
						this.Vdlasttime = getTimeLong();
					}
				}
			}

			this.VdStartNum++;


		}

        /// <summary>
        /// Readiness of the big native ad from its isLoad, or false when MggAd returns null.
        /// </summary>
        public bool getBigNativeFlag()
        {
            bool Flag = false;
            if (!this.nativeBigSwitch)
            {
                Flag = false;
            }
            if (mggManageAd.MggAd(MggAdType.NativeBig) == null)
            {
                Flag = false;
            }
            else
            {
                Flag = mggManageAd.MggAd(MggAdType.NativeBig).isLoad();
            }

            Debug.Log(TAG + "getBigNativeFlag--------->" + Flag);
            return Flag;
        }

        public void showBigNative()
        {
            Debug.Log(TAG + "showBigNative--------->" + this.nativeBigSwitch);
            if (this.nativeBigSwitch)
            {
                mggManageAd.MggAd(MggAdType.NativeBig)?.show();
            }
        }

        /// <summary>
        /// Hides the big native ad only while nativeBigSwitch is on.
        /// </summary>
        public void hideBigNative()
        {
            Debug.Log(TAG + "hideBigNative--------->" + this.nativeBigSwitch);
            if (this.nativeBigSwitch)
            {
                mggManageAd.MggAd(MggAdType.NativeBig)?.hide();
            }
        }

        public void checkBigNative()
        {
        }
        public bool getFloatIconFlag()
        {
            bool Flag = false;
            if (this.floatSwitch)
            {
                Flag = false;
            }
            if (mggManageAd.MggAd(MggAdType.FloatIcon) == null)
            {
                Flag = false;
            }
            else
            {
                Flag = mggManageAd.MggAd(MggAdType.FloatIcon).isLoad();
            }

            Debug.Log(TAG + "getFloatIconFlag--------->" + Flag);
            return Flag;
        }

        /// <summary>
        /// Passes the screen position to the float icon ad's two-float show overload.
        /// </summary>
        public void showFloatIcon(float posx, float posy)
        {
            Debug.Log(TAG + "showFloatIcon--------->" + this.floatSwitch + "==posx:" + posx + "==posy" + posy);
            if (this.floatSwitch)
            {
                mggManageAd.MggAd(MggAdType.FloatIcon)?.show(posx, posy);
            }
        }

        public void hideFloatIcon()
        {
            Debug.Log(TAG + "hideFloatIcon--------->" + this.floatSwitch);
            if (this.floatSwitch)
            {
                mggManageAd.MggAd(MggAdType.FloatIcon)?.hide();
            }
        }
        public bool getNativeLucencyFlag()
        {
            bool Flag = false;
            if (this.nativeLucencySwitch)
            {
                Flag = false;
            }
            if (mggManageAd.MggAd(MggAdType.NativeLucency) == null)
            {
                Flag = false;
            }
            else
            {
                Flag = mggManageAd.MggAd(MggAdType.NativeLucency).isLoad();
            }

            Debug.Log(TAG + "getNativeLucencyFlag--------->" + Flag);
            return Flag;
        }

        /// <summary>
        /// Passes the screen position to the NativeLucency ad's two-float show overload, only while
        /// nativeLucencySwitch is on.
        /// </summary>
        public void showNativeLucency(float posx, float posy)
        {
            Debug.Log(TAG + "showNativeLucency--------->" + this.nativeLucencySwitch + "==posx:" + posx + "==posy" + posy);
            if (this.nativeLucencySwitch)
            {
                mggManageAd.MggAd(MggAdType.NativeLucency)?.show(posx, posy);
            }
        }

        public void hideNativeLucency()
        {
            Debug.Log(TAG + "hideNativeLucency--------->" + this.nativeLucencySwitch);
            if (this.nativeLucencySwitch)
            {
                mggManageAd.MggAd(MggAdType.NativeLucency)?.hide();
            }
        }
        /// <summary>
        /// Shuffles in place by swapping each position with a random index from the whole array,
        /// and returns the same array; null and single-item arrays come back untouched.
        /// </summary>
        private string[] shuffleIds(string[] ids) {
			if (ids != null && ids.Length>1)
			{
				System.Random ro = new System.Random();
				for (int i = 0; i < ids.Length; i++)
				{
					int changeid = ro.Next(ids.Length);
					string id = ids[i];
					ids[i] = ids[changeid];
					ids[changeid] = id;
				}
			}

			return ids;
		}

		/// <summary>
		/// Milliseconds since the Unix epoch in UTC, used for the interstitial and hidden video
		/// time gaps; a conversion failure is logged and gives 0.
		/// </summary>
		private long getTimeLong()
		{
			System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			System.TimeSpan toNow = System.DateTime.UtcNow.Subtract(startTime);
			try
			{
				return System.Convert.ToInt64(toNow.TotalMilliseconds);
			}
			catch (System.Exception e)
			{
				Debug.Log(string.Format("getTimeLong Error = {0}", e));
				return 0;
			}
		}

	}
}
