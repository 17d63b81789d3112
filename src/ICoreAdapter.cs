/// <summary>
/// Base of the platform core adapters behind CoreManager. The constructor runs Init.
/// </summary>
public abstract class ICoreAdapter
{
	/// <summary>
	/// Init runs from the base constructor, before the body of a subclass constructor, so an
	/// override cannot rely on what that body sets.
	/// </summary>
	public ICoreAdapter() {
		Init();
	}

	protected abstract void Init();

	public abstract void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage);

	public abstract bool IsCracked();

	public abstract string GetCloudData();

	public abstract void LoadCloudData();

	public abstract void SaveCloudData(string data);

	public abstract string GetStoreLink();

	public abstract void RegisterPushnotification();

	public abstract void ReviewNow();

	public abstract void SendLocalNotification(float seconds, string message, CoreManager.eNotificationRepeatInterval repeat);

	/// <summary>
	/// Virtual with an empty body, so adapters that have no local notifications need not override
	/// it.
	/// </summary>
	public virtual void ClearLocalNotifications() {
	}
}
