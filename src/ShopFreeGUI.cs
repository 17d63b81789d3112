/*
 * Runs the free-cash screen. It shows localized reward labels, sends taps on its buttons to
 * handlers, and pays cash for a rewarded video, a page like, a share and two companion-app
 * installs. The like pays at once. The video and the share each store a callback
 * (Game.LastVideoAction, Game.LastShareAction) that is called later. Install rewards are checked
 * when the app resumes. User flags record the one-time rewards so they are not paid twice, and the
 * video is capped by the static counter it shares with ShopGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopFreeGUI : GUI_Base
{
	// transforms
	[Space(20)]
	public Transform btn_back;
	public Transform btn_downloadSequence;
	public TextMesh lbl_download_sequence;
	public Transform btn_downloadITC;
	public TextMesh lbl_download_itc;
	public Transform btn_watchVideo;
	public Transform btn_offerWall;
	public Transform btn_facebookShare;
	public TextMesh lbl_share_time;
	public Transform btn_facebook;
	public TextMesh txt_facebook_title1;
	public TextMesh txt_facebook_title2;

	[Space(10)]
	public TextMesh txt_video_price;

	[Space(10)]
	public Transform cashPackScroller;
	bool isDown = false;
	Vector3 dragStart = Vector3.zero;
	float scrollSpeed = 0f;
	
	// dynamics
	int videoReward = 1000;
	
	/// <summary>
	/// Caches the video reward so the price label and the payout in OnVideoCompleted use the same
	/// value. The like reward of 3000 is hard-coded here and in OnButtonFacebookIE, so both must
	/// change together.
	/// </summary>
	public void Init()
	{
		videoReward = User.GetRewardedVideoReward();
		txt_facebook_title1.SetText(Localization.Localize("OPTIONS_facebook_title1"));
		txt_facebook_title2.SetText(string.Format(Localization.Localize("OPTIONS_facebook_title2"), Util.FormatCash(3000)));
		txt_video_price.SetText("+$" + Util.FormatCash(videoReward));
		lbl_share_time.SetText(Localization.Localize("SHOP_already_shared"));
		if (User.IsITCRewarded)
			lbl_download_itc.SetText(Localization.Localize("SHOP_already_downloaded"));
		else
			lbl_download_itc.SetText(Localization.Localize("LABEL_download"));
		if (User.IsSequenceRewarded)
			lbl_download_sequence.SetText(Localization.Localize("SHOP_already_downloaded"));
		else
			lbl_download_sequence.SetText(Localization.Localize("LABEL_download"));
		RefreshGUI();
	}
	
	/// <summary>
	/// OnVideoAdIE stores this as the completion callback. It pays the videoReward cached by Init
	/// rather than reading the reward again.
	/// </summary>
	IEnumerator OnVideoCompleted()
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();		
		PluginManager.analytics.TrackEvent(eEvent.VideoWatched_FreeCash, analPars);
		
		User.EarnCash(videoReward);
		yield return 0;
	}
	
	public void RefreshGUI()
	{
		btn_facebook.gameObject.SetActive(!User.IsFacebookLiked);
	}

	public
	IEnumerator Show()
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();
		// Cash is rounded down to whole thousands before tracking; with integer cash, 12345 is
		// reported as 12000.
		analPars.Add("Cash", ((User.Cash/1000)*1000).ToString());
		PluginManager.analytics.TrackEvent(eEvent.Opened_ShopFree, analPars);
		
		// The screen is deactivated and parked far below view before base Show runs. Base Show is
		// started on the GUI2D instance because coroutines started on this object stop while it is
		// inactive.
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000f;
		OnEscapePressed = OnButtonBackIE;
		
		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	// Unity
	protected override void Update()
	{
		base.Update();

		// taps
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_back)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_facebook)
			{
				GUI2D.Instance.StartCoroutine(OnButtonFacebookIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_downloadITC)
			{
				OnDownloadITC();
			}
			else if (GUI2D.Instance.tappedObject == btn_downloadSequence)
			{
				OnDownloadSequence();
			}
			else if (GUI2D.Instance.tappedObject == btn_watchVideo)
			{
				GUI2D.Instance.StartCoroutine(OnVideoAdIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_facebookShare)
			{
				OnFacebookShare();
			}
			else if(GUI2D.Instance.tappedObject == btn_offerWall)
			{
				OnOfferWall();
			}
		}
	}

	void LateUpdate()
	{
		System.DateTime datetime = System.DateTime.Now;

		if (User.IsFacebookShared == false)
		{
			// While no share is recorded, this shows the time left until local midnight: at
			// 14:30:15 it reads 09:29:44. It overwrites the label that Init set, every frame,
			// until OnFacebookShareSuccess sets IsFacebookShared.
			lbl_share_time.text = (23 - datetime.Hour).ToString("00") + ":" + (59 - datetime.Minute).ToString("00") + ":" + (59 - datetime.Second).ToString("00");
		}
	}
	
	bool IsValidScrollInputPosition()
	{	
		float y = Input.mousePosition.y;
		return y < Screen.height - 100 && y > 150;
	}
	
	void UpdateScroll()
	{
		if (Input.GetMouseButtonDown(0) && IsValidScrollInputPosition())
		{
			if (Input.mousePosition.x < Screen.width)
			{
				isDown = true;
				dragStart = Input.mousePosition;
			}
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			isDown = false;
		}
		
		if (true == isDown)
		{
			float x = (Input.mousePosition - dragStart).x;
			x /= Screen.width;
			dragStart = Input.mousePosition;
			scrollSpeed += x * 300000 * Time.deltaTime;
		}
		scrollSpeed -= scrollSpeed * Time.deltaTime * 5f;
		
		float width = Game.GetScreenWidth() * 0.5f;
		Vector3 pos = cashPackScroller.transform.position;
		
		pos.x += scrollSpeed * Time.deltaTime;
		
		float maxWidth = 1300;
		float left = Mathf.Max(-maxWidth/2f, -width);
		float right = Mathf.Min(left - maxWidth + width * 2f, left);
		pos.x = Mathf.Clamp(pos.x, right, left);
		cashPackScroller.transform.position = pos;
	}
	
	// buttons
	IEnumerator OnButtonBackIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}
	
	IEnumerator OnButtonFacebookIE()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			// The reward is paid when the tap happens, before the page opens. The flag is set
			// first and RefreshGUI then hides the button, so repeated taps pay only once.
			if (User.IsFacebookLiked == false)
			{
				User.IsFacebookLiked = true;
				User.EarnCash(3000);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				Game.Instance.OpenFacebookPage();
				RefreshGUI();
			}
		}
	}

	/// <summary>
	/// Unity calls this on pause and on resume. On resume, each companion app found installed pays
	/// 10000 once, guarded by its rewarded flag, so coming back after installing collects the
	/// reward.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			if (!User.IsITCRewarded)
			{
				if (Game.IsAppInstalled("com.dorlevio.itc"))
				{
					User.EarnCash(10000);
					User.IsITCRewarded = true;
				}
			}

			if (!User.IsSequenceRewarded)
			{
				if (Game.IsAppInstalled("com.dorlevio.sequence"))
				{
					User.EarnCash(10000);
					User.IsSequenceRewarded = true;
				}
			}
		}
	}

	void OnDownloadSequence()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorlevio.sequence");
	}

	void OnDownloadITC()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorlevio.itc");
	}

	IEnumerator OnVideoAdIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			// The order of the condition matters: the shared counter only increments when an ad is
			// available. Post-increment lets the counts 0, 1 and 2 through, so three videos are
			// shown. Later taps still increment it and show the no-video popup.
			if (PluginManager.ads.IsVideoAdAvailable() && ShopGUI.numFreeCashVideos++ < 3)
			{
				Game.LastVideoAction = OnVideoCompleted;
				PluginManager.ads.ShowVideoAd();
			}
			else
			{
				yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_novideoad")));
			}
		}
	}

	void OnOfferWall()
	{
		PluginManager.ads.ShowOfferwall(eAdNetwork.Supersonic);
	}

	void OnFacebookShare()
	{
		if (User.IsFacebookShared == true)
		return;

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

		Dictionary<string, string> options = new Dictionary<string, string>();
		options.Add("contentUrl", "http://download.ralbenia.example/applink.htm");
		options.Add("contentTitle", "Highway Traffic Rider");
		options.Add("contentDescription", "Download Highway Traffic Rider for free!");
		// The picture is chosen at random from Game.links on each share. The integer Random.Range
		// excludes its upper bound, so the index stays inside the list.
		options.Add("photoUrl", Game.links[Random.Range(0, Game.links.Count)]);

		// The callback is registered before the share starts. OnFacebookShareSuccess then sets
		// IsFacebookShared, which stops the LateUpdate countdown, stamps the share time and pays
		// 3000.
		Game.LastShareAction = OnFacebookShareSuccess;
		PluginManager.social.Share(eSocialAdapter.Facebook, options);
	}

	public void OnFacebookShareSuccess(eSocialAdapter adapter)
	{
		User.IsFacebookShared = true;
		User.LastFacebookShareTime = System.DateTime.Now;
		User.EarnCash(3000);

		lbl_share_time.SetText(Localization.Localize("SHOP_already_shared"));
	}
}
