/// <summary>
/// What a social adapter offers; the social manager routes scores and shares by it.
/// </summary>
public class FeatureMatrix
{
	public readonly bool loadFriends;
	public readonly bool manualFriendLoad;
	public readonly bool friendsData;
	public readonly bool score;
	public readonly bool share;

	public FeatureMatrix(bool loadFriends, bool manualFriendLoad, bool friendsData, bool score, bool share) {
		this.loadFriends = loadFriends;
		this.manualFriendLoad = manualFriendLoad;
		this.friendsData = friendsData;
		this.score = score;
		this.share = share;
	}
}
