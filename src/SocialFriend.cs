/*
 * Holds one social friend's name, id, optional photo and url as plain settable properties; the
 * constructor leaves url unset and photo null unless one is given.
 */
using UnityEngine;

public class SocialFriend
{

	public SocialFriend()
	{
	}

	public SocialFriend(string name, string id, Texture2D photo = null)
	{
        this.name = name;
        this.id = id;
        this.photo = photo;
	}

	public string name
	{
		get;
		set;
	}

    public string id
	{
		get;
		set;
	}

    public Texture2D photo
    {
        get;
        set;
    }

    public string url
    {
        get;
        set;
    }

}
