/*
 * Implements the social adapter over the Facebook Unity SDK, covering login, logout and link
 * sharing. Init waits for a network connection, retrying on PluginManager.OnConnectionOpened, then
 * starts the SDK once. Login and share results come back through SDK callbacks that update the
 * login flag and stored user, then raise the base adapter's events or the delegates on
 * PluginManager.social.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class SocialAdapterFacebook : ISocialAdapter
{
    bool isLoggedIn;
    SocialFriend me;
    List<SocialFriend> friends;
    List<Score> scores;
    int friendPicCounter;
    bool initied;
    bool isFriendsArrived;

    public SocialAdapterFacebook() : base()
    {
    }

    public override void Init()
    {
        // When offline, Init is deferred to the next connection-opened event and retried from
        // there. The handler is removed first so that repeated calls do not add it again.
        if (Application.internetReachability == NetworkReachability.NotReachable || initied)
        {
            PluginManager.OnConnectionOpened -= Init;
            PluginManager.OnConnectionOpened += Init;
            return;
        }
        PluginManager.OnConnectionOpened -= Init;
        socialType = eSocialAdapter.Facebook;
        // Advertises sharing and friend data, but no score support and no friend loading.
        featureMatrix = new FeatureMatrix(loadFriends: false, manualFriendLoad: false, friendsData: true, score: false, share: true);
        FB.Init(OnFacebookInit);
        // Set as soon as FB.Init is called, not when OnFacebookInit fires.
        initied = true;
    }

    public override void Login()
    {
        // Requests only the user_friends read permission; the result arrives in
        // OnFacebookLoggedIn.
        FB.LogInWithReadPermissions(new List<string> { "user_friends" }, OnFacebookLoggedIn);
    }

    public override void Logout()
    {
        // Local state is cleared before the SDK logout call.
        isLoggedIn = false;
        isFriendsArrived = false;
        FB.LogOut();
    }

    public override void LoadFriends()
    {
        
    }

    public override SocialFriend GetMe()
    {
        return null;
    }

    public override List<SocialFriend> GetFriends()
    {
        return null;
    }

    public override string GetID()
    {
        // Null until a successful login stores me.
        return me != null ? me.id : null;
    }

    public override bool IsLoggedIn()
    {
        return isLoggedIn;
    }

    public override void Share(Dictionary<string, string> pars)
    {
        // Missing keys give null URLs and empty title and description strings.
        var url = pars.ContainsKey("contentUrl") ? pars["contentUrl"] : null;
        var tile = pars.ContainsKey("contentTitle") ? pars["contentTitle"] : string.Empty;
        var description = pars.ContainsKey("contentDescription") ? pars["contentDescription"] : string.Empty;
        var photo = pars.ContainsKey("photoUrl") ? pars["photoUrl"] : null;

        // Present URL strings go through the Uri constructor, which throws UriFormatException on a
        // malformed value.
        FB.ShareLink(
                url != null ? new global::System.Uri(url) : null,
                tile,
                description,
                photo != null ? new global::System.Uri(photo) : null,
                            OnFacebookShare);
    }

    public override bool IsFriendsLoaded()
    {
        return isFriendsArrived;
    }

    void OnFacebookInit()
    {
        Debug.Log("Facebook Initied");
    }

    void OnFacebookShare(IShareResult shareResult)
    {
        // Success means not cancelled and a null or empty error; otherwise OnShareFailed gets the
        // SDK error, or "error" when it is null.
        if (shareResult.Cancelled == false && (shareResult.Error == null || shareResult.Error == string.Empty))
        {
            if (PluginManager.social.OnShared != null)
                PluginManager.social.OnShared(eSocialAdapter.Facebook);

        }
        else
        {
            if (PluginManager.social.OnShareFailed != null)
                PluginManager.social.OnShareFailed(eSocialAdapter.Facebook, shareResult.Error != null ? shareResult.Error : "error");
        }
    }

    void OnFacebookLoggedIn(ILoginResult loginResult)
    {
        // Same success test as sharing: no error text and not cancelled.
        if ((loginResult.Error == null || loginResult.Error == string.Empty) && !loginResult.Cancelled)
        {
            Debug.Log("Facebook Login Success");
            isLoggedIn = true;
            // OnLoggedIn is raised before me is assigned, so a handler calling GetID on the first
            // login gets null.
            OnLoggedIn();
            // Stores the literal "name" with the token's user id, which GetID returns.
            me = new SocialFriend("name", loginResult.AccessToken.UserId);
        }
        else
        {
            // A cancelled login has no error text, so only the prefix is logged.
            Debug.Log("Facebook Login Failed: " + (loginResult != null && loginResult.Error != null ? loginResult.Error : string.Empty));
            isLoggedIn = false;
            // Handlers receive the fixed text "error", not the SDK message.
            OnLogInFailed("error");
        }
    }
}
