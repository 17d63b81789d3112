/*
 * Offers a newly available bike: Init sets the description and bike picture, the buy button or the
 * escape key selects that bike and returns to the main scene, and skip closes only this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UniversalMotorbikeRacing;
public class NewBikeGUI : GUI_Base
{
	[Space(20)]
	public	Transform	btn_buy;
	public	Transform	btn_skip;
	public	TextMesh	txt_desc;
    public  Material    pic;

    eBike bike;



	public	void	Init( eBike bikeType, string desc )
	{
        Debug.Log("init new bike gui");
        bike = bikeType;
		txt_desc.SetText( desc ); 
        string picture = string.Empty;
        // The last bike whose type matches supplies the picture; with no match the name stays
        // empty and the lookup uses just "pic_".
        foreach (BikeData bikeData in BikeDatas.datas)
        {
            if (bikeData.BikeType == bikeType)
                picture = bikeData.PrefabName;
        }
        pic.mainTexture = Resources.Load<Texture2D>("pic_" + picture);
        
	}



	protected override void Update ()
	{
		base.Update();

		if ( GUI2D.Instance.tappedObject!=null )
		{
			if ( GUI2D.Instance.tappedObject==btn_buy )		GUI2D.Instance.StartCoroutine( OnButtonGarageIE() );

			if ( GUI2D.Instance.tappedObject==btn_skip )	GUI2D.Instance.StartCoroutine( OnButtonSkipIE() );
		}
	}

	public	IEnumerator	Show()
	{
		gameObject.SetActive( false );
		{
			var	pos	= transform.position;
			pos.y	= 10000;
			transform.position	= pos;
		}


		// Escape acts like the buy button, not like skip.
		this.OnEscapePressed	= OnButtonGarageIE;


		yield return GUI2D.Instance.StartCoroutine( base.Show() );
	}



	IEnumerator	OnButtonSkipIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine( btn_skip );
		
		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_02 );

		// Skip closes only this panel and stays in the current scene.
		yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.CloseNewBikeGUI() );
	}



	IEnumerator	OnButtonGarageIE()
	{
        // Resets the garage's selection index to -1 and stores the new bike as the user's selected
        // bike before the scene changes.
        GarageGUI._selectedBikeIdx = -1;
        User.SelectedBike = (int)bike;
        SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_02 );

		yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.CloseAll(true) );

		Application.LoadLevel( (int)eScene.main );
	}
}
